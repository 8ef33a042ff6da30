/*
 * Popup page (a Mopups PopupPage) that shows an error alert, binding its XAML to the given
 * ErrorAlertPageModel.
 */
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;
using Mopups.Pages;

namespace MellaLio.Mobile
{
    public partial class ErrorAlertPage : PopupPage
    {
        public ErrorAlertPage(ErrorAlertPageModel vm)
        {
            InitializeComponent();
            // XAML bindings without their own source resolve against this model.
            BindingContext = vm;
        }
    }
}
