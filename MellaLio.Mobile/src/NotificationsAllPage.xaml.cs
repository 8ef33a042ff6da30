/*
 * Builds the page from XAML, binds the supplied view model and clears back-button text.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class NotificationsAllPage : BasePage
{
    public NotificationsAllPage(NotificationsAllPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        NavigationPage.SetBackButtonTitle(this, string.Empty);
    }
}
