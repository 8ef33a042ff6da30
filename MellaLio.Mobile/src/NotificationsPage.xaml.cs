/*
 * Notifications page that binds its XAML to the view model passed to its constructor.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;
public partial class NotificationsPage : BasePage
{
	public NotificationsPage(NotificationsPageModel vm)
	{
		InitializeComponent();

        BindingContext = vm;
	}
}
