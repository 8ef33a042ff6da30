/*
 * A Mopups popup page whose XAML controls bind to the page model passed in.
 */
using Mopups.Pages;

namespace MellaLio.Mobile
{
    public partial class NotificationAlertPage : PopupPage
    {
        public NotificationAlertPage(NotificationAlertPageModel vm)
        {
            InitializeComponent();
            BindingContext = vm;
        }
    }
}
