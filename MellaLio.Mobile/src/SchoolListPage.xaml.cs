/*
 * Shows the school list page, bound to the given page model.
 */
namespace MellaLio.Mobile;

public partial class SchoolListPage
{
    public SchoolListPage(SchoolListPageModel vm)
    {
        InitializeComponent();
        
        BindingContext = vm;
        // Pages pushed above this one get a back button with no text.
        NavigationPage.SetBackButtonTitle(this, string.Empty);
    }
}
