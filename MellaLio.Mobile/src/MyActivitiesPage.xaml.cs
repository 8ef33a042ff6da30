/*
 * Builds the XAML-defined page and binds it to the supplied view model.
 */
namespace MellaLio.Mobile
{
	public partial class MyActivitiesPage : BasePage
	{
		public MyActivitiesPage(MyActivitiesPageModel vm)
		{
			InitializeComponent();
			BindingContext = vm;
		}
	}
}
