/*
 * Builds the XAML page, binds it to the given page model, and clears its back-button title.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;


public partial class MyFlexSessionsPage : BasePage
{
    public MyFlexSessionsPage( MyFlexSessionsPageModel vm)
    {
        InitializeComponent();
        this.BindingContext = vm;
        NavigationPage.SetBackButtonTitle(this, string.Empty);
    }
}
