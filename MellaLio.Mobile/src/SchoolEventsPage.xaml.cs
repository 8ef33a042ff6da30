/*
 * Builds the page's XAML, clears its back-button title, then binds the given SchoolEventsPageModel
 * for data binding.
 */
using System.CodeDom.Compiler;
using MellaLio.Mobile.Models;
using UXDivers.Mirimex;

namespace MellaLio.Mobile
{
    public partial class SchoolEventsPage : BasePage
    {
        public SchoolEventsPage(SchoolEventsPageModel vm)
        {
            InitializeComponent();

            // Pages pushed after this one show a back button with no title text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            BindingContext = vm;
        }
    }
}
