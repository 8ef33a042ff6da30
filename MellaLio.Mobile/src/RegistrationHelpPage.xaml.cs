/*
 * Builds the page's XAML view and binds it to the supplied view model.
 */
namespace MellaLio.Mobile
{
    public partial class RegistrationHelpPage : BaseModalPage
    {
        public RegistrationHelpPage(RegistrationHelpPageModel vm)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, once the XAML elements exist to bind.
            BindingContext = vm;
        }
    }
}
