/*
 * Shows a Mopups popup whose XAML bindings read from the supplied page model.
 */
using Microsoft.Maui.Layouts;
using Mopups.Pages;

namespace MellaLio.Mobile;

public partial class CancelActivitySignUpItemPage : PopupPage
{
    public CancelActivitySignUpItemPage(CancelActivitySignUpItemPageModel vm)
    {
        InitializeComponent();
        // Set after InitializeComponent, so the loaded XAML elements bind to vm.
        BindingContext = vm;
    }
}
