/*
 * A ContentView whose constructor loads the layout declared in its paired XAML.
 */
namespace MellaLio.Mobile
{
    public partial class RedemptionListItemTemplate : ContentView
    {
        public RedemptionListItemTemplate()
        {
            InitializeComponent();
        }
    }
}
