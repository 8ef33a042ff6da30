/*
 * Builds the page's XAML view, then binds it to the supplied FaqPageModel.
 */
namespace MellaLio.Mobile;

public partial class FaqPage : BasePage
{
    public FaqPage(FaqPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
