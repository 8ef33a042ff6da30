/*
 * Page code-behind that loads its compiled XAML layout and binds it to the page model it receives.
 */
namespace MellaLio.Mobile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FlexSessionSignUpReplacePage : BasePage
{
    public FlexSessionSignUpReplacePage(FlexSessionSignUpReplacePageModel vm)
    {
        InitializeComponent();

        BindingContext = vm;
    }
}
