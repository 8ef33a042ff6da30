/*
 * Page that builds its XAML layout and binds to the injected page model.
 */
namespace MellaLio.Mobile;

[XamlCompilation(XamlCompilationOptions.Compile)]

public partial class NewsItemPage : BasePage
{
	public NewsItemPage(NewsItemPageModel vm)
	{
		InitializeComponent();

		BindingContext = vm;
	}
}
