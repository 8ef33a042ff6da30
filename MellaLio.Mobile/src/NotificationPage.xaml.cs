/*
 * Page that loads its markup and then binds to the supplied page model.
 */
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;

public partial class NotificationPage : BasePage
{
	public NotificationPage(NotificationPageModel vm)
	{
		this.InitializeComponent();
		this.BindingContext = vm;
	}
}
