/*
 * Builds the XAML view and binds it to the page model passed to the constructor.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class MyInterventionsPage : BasePage
{
    public MyInterventionsPage(MyInterventionsPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        // An empty title leaves pages pushed on top of this one with a text-free back button.
        NavigationPage.SetBackButtonTitle(this, string.Empty);
    }
}
