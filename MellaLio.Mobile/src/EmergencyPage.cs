/*
 * Compiled-XAML page that binds itself to the view model it is given.
 */
namespace MellaLio.Mobile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EmergencyPage : BasePage
{
    public EmergencyPage(EmergencyPageModel vm)
    {
        InitializeComponent();

        // Child elements inherit this context for their bindings.
        BindingContext = vm;
    }
}
