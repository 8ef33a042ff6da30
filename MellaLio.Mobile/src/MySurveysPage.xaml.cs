/*
 * Builds the page from its XAML, then binds it to the supplied page model.
 */
namespace MellaLio.Mobile;

public partial class MySurveysPage : BasePage
{
	public MySurveysPage(MySurveysPageModel vm)
    {
        InitializeComponent();
		BindingContext = vm;
    }
}
