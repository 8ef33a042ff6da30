/*
 * Builds the photo page and binds it to its injected page model.
 */
namespace MellaLio.Mobile;

public partial class PhotoPage : BasePage
{
    public PhotoPage(PhotoPageModel vm)
    {
        InitializeComponent();

        BindingContext = vm;
    }
}
