/*
 * Loads the page's XAML layout and binds it to the injected view model.
 */
namespace MellaLio.Mobile;

public partial class MyActivitySignUpsPage : BasePage
{
    public MyActivitySignUpsPage(MyActivitySignUpsPageModel vm)
    {
        InitializeComponent();
        // Pages pushed above this one show a back button without text.
        NavigationPage.SetBackButtonTitle(this, string.Empty);
        BindingContext = vm;
    }
}
