
/*
 * Builds the page from its XAML layout, then sets the injected page model as its binding context.
 */
namespace MellaLio.Mobile;


[XamlFilePath("Pages\\Profile\\InterventionSignUpPage.xaml")]
public partial class InterventionSignUpPage : BasePage
{
    public InterventionSignUpPage(InterventionSignUpPageModel pageModel)
    {
        this.XamlConstruct();
        this.BindingContext = pageModel;
    }
}
