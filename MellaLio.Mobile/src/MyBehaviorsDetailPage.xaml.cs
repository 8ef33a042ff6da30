/*
 * Detail page that loads its XAML layout, then binds to the view model passed to its constructor.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile
{
    public partial class MyBehaviorsDetailPage : BasePage
    {
        public MyBehaviorsDetailPage(MyBehaviorsDetailPageModel vm)
        {
            InitializeComponent();

            this.BindingContext = vm;
        }
    }
}
