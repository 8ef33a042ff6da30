/*
 * Mopups popup page whose XAML bindings read from the view model passed to its constructor.
 */
using CommunityToolkit.Maui.Core;
using Mopups.Pages;

namespace MellaLio.Mobile;

public partial class ConfirmCheckInPage : PopupPage
{
    public ConfirmCheckInPage(ConfirmCheckInPageModel vm)
    {
        InitializeComponent();

        BindingContext = vm;
    }
}
