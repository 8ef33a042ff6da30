/*
 * A popup page that builds its XAML-defined view and binds it to the supplied page model.
 */
using CommunityToolkit.Maui.Views;
using MellaLio.Mobile.Models;
using Mopups.Pages;
using System.CodeDom.Compiler;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;

public partial class CheckInFromCodePage : PopupPage
{
    public CheckInFromCodePage(CheckInFromCodePageModel vm)
    {
        InitializeComponent();

        // Bindings declared in the XAML resolve against this model.
        BindingContext = vm;
    }
}
