/*
 * Builds the XAML page and binds it to the injected page model.
 */
namespace MellaLio.Mobile;

public partial class StateListPage : BasePage
{
    public StateListPage(StateListPageModel vm)
    {
        InitializeComponent();

        BindingContext = vm;
        // Pages pushed from here show a back arrow with no text.
        NavigationPage.SetBackButtonTitle(this, string.Empty);
    }
}
