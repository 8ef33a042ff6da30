/*
 * Page that loads its XAML layout and binds it to the supplied view model.
 */
namespace MellaLio.Mobile
{
    public partial class BeaconFinderHelpPage : BaseModalPage
    {
        public BeaconFinderHelpPage(BeaconFinderHelpPageModel vm)
        {
            InitializeComponent();
            BindingContext = vm;
        }
    }
}
