/*
 * Builds the page's XAML layout and binds it to the supplied page model.
 */
namespace MellaLio.Mobile
{
    public partial class SchoolActivityPage : BasePage
    {
        public SchoolActivityPage(SchoolActivityPageModel vm) 
        {
            this.InitializeComponent();
            // XAML bindings on this page read from this page model.
            this.BindingContext = vm;
        }
    }
}
