/*
 * Modal help page that builds its XAML view and binds it to the supplied page model.
 */
namespace MellaLio.Mobile;

public partial class CheckInHelpPage : BaseModalPage
{
    public CheckInHelpPage(CheckInHelpPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
