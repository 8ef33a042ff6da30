/*
 * Page that loads its XAML layout and binds it to the injected page model.
 */
using MellaLio.Mobile;

namespace MellaLio.Mobile;

public partial class MyPollPage : BasePage
{
    public MyPollPage(MyPollPageModel vm)
    {
        InitializeComponent();
        // Bindings declared in the XAML read their values from this model.
        BindingContext = vm;
    }
}
