/*
 * Builds the profile page, binds its injected page model and blanks the back-button title.
 */
namespace MellaLio.Mobile;

public partial class ProfilePage : BasePage
{
    public ProfilePage(ProfilePageModel vm)
    {
        InitializeComponent();

        NavigationPage.SetBackButtonTitle(this, string.Empty);
        BindingContext = vm;
    }
}
