/*
 * Builds the page, blanks its back-button title, and binds the injected page model.
 */
namespace MellaLio.Mobile;

public partial class SchoolInterventionsPage : BasePage
{
    public SchoolInterventionsPage(SchoolInterventionsPageModel vm)
    {
        InitializeComponent();
        // Pages pushed above this one show a back button without text.
        NavigationPage.SetBackButtonTitle(this, string.Empty);

        BindingContext = vm;
    }
}
