/*
 * Builds the page's XAML and binds the supplied view model as its data context.
 */
namespace MellaLio.Mobile;

public partial class MyInterventionSignUpsPage : BasePage
{
    public MyInterventionSignUpsPage(MyInterventionSignUpsPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;

        // An empty title shows no back-button text on pages pushed above this one.
        NavigationPage.SetBackButtonTitle(this, string.Empty);
    }
}
