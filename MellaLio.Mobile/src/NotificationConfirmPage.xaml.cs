/*
 * Mopups popup page whose XAML bindings read from the model passed to its constructor.
 */
using MellaLio.Mobile;

namespace MellaLio.Mobile;

public partial class NotificationConfirmPage : Mopups.Pages.PopupPage
{
    public NotificationConfirmPage(NotificationConfirmPageModel vm)
    {
        InitializeComponent();
        // Assigned after InitializeComponent, so the built controls bind to this model.
        BindingContext = vm;
    }

}
