/*
 * Loads the page's XAML layout, then makes the view model passed to the constructor the source for
 * its bindings.
 */
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile
{
    /// <summary>
    /// My redemptions page
    /// </summary>
    public partial class MyRedemptionsPage : BasePage
    {
        public MyRedemptionsPage(MyRedemptionsPageModel vm)
        {
            InitializeComponent();
            BindingContext = vm;
        }
    }
}
