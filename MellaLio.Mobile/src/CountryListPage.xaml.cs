/*
 * Country list page bound to its injected page model, with an empty back-button title.
 */
namespace MellaLio.Mobile;

public partial class CountryListPage : BasePage
{
    public CountryListPage(CountryListPageModel vm)
    {
        InitializeComponent();

        BindingContext = vm;
        NavigationPage.SetBackButtonTitle(this, string.Empty);
    }
}
