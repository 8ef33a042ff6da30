/*
 * Page that takes a BadgePageModel as its binding context, set before the XAML markup loads.
 */
using MellaLio.Mobile;
using Microsoft.Maui.Controls;



namespace MellaLio.Mobile
{
    public partial class BadgePage : BasePage
    {
        public BadgePage(BadgePageModel vm)
        {
            BindingContext = vm;

            InitializeComponent();
        }
    }
}
