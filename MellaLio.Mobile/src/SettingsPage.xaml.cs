/*
 * Loads the settings screen's XAML layout and binds it to the page model it is given.
 */
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile
{
    public partial class SettingsPage : BasePage
    {
        public SettingsPage(SettingsPageModel vm)
        {
            InitializeComponent();
            BindingContext = vm;
            // Sets the back-button text on pages pushed on top of this one to empty.
            NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
