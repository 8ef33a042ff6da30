/*
 * Shows a Mopups popup whose XAML bindings read from the injected page model.
 */
namespace MellaLio.Mobile;

public partial class CancelFlexSessionSignUpPage : Mopups.Pages.PopupPage
{
    public CancelFlexSessionSignUpPage(CancelFlexSessionSignUpPageModel vm)
    {
        InitializeComponent();

        BindingContext = vm;
    }
}
