/*
 * Builds the page's XAML view and binds it to the view model passed into the constructor.
 */
namespace MellaLio.Mobile
{
    public partial class MyClassesPage : BasePage
    {
        public MyClassesPage(MyClassesPageModel vm)
        {
            InitializeComponent();
            BindingContext = vm;
        }
    }
}
