/*
 * Page whose XAML bindings read from the injected SchoolEventPageModel.
 */
namespace MellaLio.Mobile;

public partial class SchoolEventPage : BasePage
{
    public SchoolEventPage(SchoolEventPageModel vm)
    {
        InitializeComponent();
        // Bindings without an explicit source resolve against this model.
        BindingContext = vm;
    }
}
