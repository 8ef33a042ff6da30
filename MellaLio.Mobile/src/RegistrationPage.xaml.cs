/*
 * Builds the registration screen and binds the given page model as its data context.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class RegistrationPage : BasePage
{
    public RegistrationPage(RegistrationPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        
        // The cap is fixed when the page is built, so future birthdates cannot be picked.
        Birthdate.SetValue(DatePicker.MaximumDateProperty, DateTime.Now);
        NavigationPage.SetBackButtonTitle(this, string.Empty);
    }
}
