/*
 * Builds the page's XAML-defined UI, then binds it to the injected page model.
 */
namespace MellaLio.Mobile;

public partial class SchoolInterventionPage : BasePage
{
    public SchoolInterventionPage(SchoolInterventionPageModel vm)
    {
        InitializeComponent();

        BindingContext = vm;
    }
}
