/*
 * Page whose XAML binds to the view model passed to its constructor.
 */
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile
{
    public partial class PeriodPointsPage : BasePage
    {
        public PeriodPointsPage(PeriodPointsPageModel vm)
        {
            InitializeComponent();
            // Set after InitializeComponent, once the bound XAML elements exist.
            BindingContext = vm;


        }
    }
}
