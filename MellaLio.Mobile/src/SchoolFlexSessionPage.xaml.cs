/*
 * Builds the compiled XAML page, then binds its controls to the supplied page model.
 */
namespace MellaLio.Mobile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SchoolFlexSessionPage : BasePage
{
	public SchoolFlexSessionPage(SchoolFlexSessionPageModel vm)
	{
                InitializeComponent();
                BindingContext = vm;
	}
}
