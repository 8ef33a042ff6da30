/*
 * Registration details for a school: the school and year, the authentication method, one flag per
 * external sign-in option, an image file name and contact details. Nothing here ties the flags to
 * AuthenticationMethod.
 */
namespace MellaLio.Mobile.Models.Api;

public class SchoolRegistration
{
    public SchoolItem School { get; set; }

    public SchoolYear SchoolYear { get; set; }

    public AuthenticationMethods AuthenticationMethod { get; set; }

    public bool IsGoogleSignInEnabled { get; set; }

    public bool IsMicrosoftSignInEnabled { get; set; }

    public bool IsCleverSignInEnabled { get; set; }

    public bool IsClassLinkSignInEnabled { get; set; }

    public string ImageFileName { get; set; }

    public string ContactName { get; set; }

    public string ContactEmailAddress { get; set; }

    public string ContactPhoneNumber { get; set; }
}
