/*
 * Builds the page from its XAML, then binds the injected page model and blanks the back-button
 * title.
 */
namespace MellaLio.Mobile;

public partial class MyFlexSessionSignUpsPage : BasePage
{
    public MyFlexSessionSignUpsPage(MyFlexSessionSignUpsPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        NavigationPage.SetBackButtonTitle(this, string.Empty);
    }
}
