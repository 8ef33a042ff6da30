/*
 * Builds the compiled XAML page and binds it to the injected view model.
 */
namespace MellaLio.Mobile;
using MellaLio.Mobile.Models;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MySurveyPage : BasePage
{
    public MySurveyPage(MySurveyPageModel vm)
    {
        InitializeComponent();
		// Assigned after InitializeComponent, so the XAML bindings resolve against this model.
		BindingContext = vm;
    }
}
