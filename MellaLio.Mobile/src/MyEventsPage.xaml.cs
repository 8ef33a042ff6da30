/*
 * Builds the page's XAML-declared UI and binds it to the injected MyEventsPageModel.
 */
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile;

public partial class MyEventsPage : BasePage
{
    public MyEventsPage(MyEventsPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
