/*
 * Drives registration through the Harness, from the country and state lists to a school, and then
 * through each way a school lets a student register: an e-mail code, ID details, or a Microsoft
 * browser sign-in that returns state and code. It also checks the PKCE values
 * RegistrationPageModel builds, the help dialog that resets a school's registration count, and
 * sign-out clearing Settings and the local store. A further test checks the 403 and 410 verify
 * errors on both verify paths. That test edits a copy of the stub server's seed.json in memory and
 * starts a Harness on a temp file, leaving the seed file itself unchanged.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Tests;

/// <summary>Jobs 1-6: find your school, register (e-mail code, ID details, Microsoft), registration help, sign out.</summary>
[Collection("Device")]
public class RegistrationJobsTests
{
    /// <summary>
    /// This is the part of the refusal text shared by a used-up daily count and a limit of zero.
    /// </summary>
    const string ExceededText = "exceeded the maximum number of device registrations";

    [Fact]
    public void FindYourSchool_OnlyASchoolWithASignInMethodOrSsoCanBeChosen_AndItsFieldsShow()
    {
        using var phone = new Harness();
        phone.Input("tap United States");
        phone.Input("tap Texas");
        // A school with neither a sign-in method nor SSO answers with a No Access dialog instead
        // of opening.
        Assert.Contains("No Access", phone.Input("tap Old Mill School"));
        phone.Input("tap OK");

        var sso = phone.Input("tap Riverside Academy");
        Assert.Contains("[microsoft_sign_in.png]", sso);
        // An SSO-only school shows the Microsoft image and no Register button, while an ID school
        // shows its own fields and no sign-in image.
        Assert.DoesNotContain("[ Register ]", sso);
        phone.Input("back");

        var id = phone.Input("tap Cedar Park Middle School");
        Assert.Contains("[ID: _]", id);
        Assert.Contains("[Last name: _]", id);
        Assert.DoesNotContain("sign_in.png", id);
    }

    [Fact]
    public void RegisterByEmailCode_AWrongCodeShowsTheAppsError_ThenTheRightCodeOpensHome()
    {
        using var phone = new Harness();
        phone.Input("tap United States");
        phone.Input("tap Texas");
        phone.Input("tap Mella Lio High School");
        phone.Input("type School email address ana.cruz@mlhs.example");
        Assert.Contains("Check Your Email", phone.Input("tap Register"));
        // A code other than the issued one makes verify refuse, and the app shows the server's
        // message.
        phone.Input("type Enter code here 000000");
        Assert.Contains("verification code provided is not correct", phone.Input("tap Continue"));

        phone.Input("tap OK");
        // A second Register sends a new code, which is typed in from LastCode before Continue
        // opens Home.
        phone.Input("tap Register");
        phone.Input("type Enter code here " + phone.LastCode());
        var home = phone.Input("tap Continue");
        Assert.Contains("Ana Cruz", home);
        Assert.Contains("[Home]", home);
    }

    [Fact]
    public void RegisterWithIdDetails_MatchesTheFieldsOfTheSchoolsMethod()
    {
        using var phone = new Harness();
        phone.Input("tap United States");
        phone.Input("tap Texas");
        phone.Input("tap Lakeview High School");
        phone.Input("type ID 300001");
        // The ID alone fails verify because this school's method also needs the birth date; with
        // both filled in, Register opens Home.
        Assert.Contains("credentials provided are not valid", phone.Input("tap Register"));

        phone.Input("tap OK");
        phone.Input("type date 2011-01-20");
        Assert.Contains("Liam Shaw", phone.Input("tap Register"));
    }

    [Fact]
    public void RegisterWithMicrosoft_TheBrowserReturnsStateAndCode_AndHomeOpens()
    {
        using var phone = new Harness();
        phone.Input("tap United States");
        phone.Input("tap Texas");
        phone.Input("tap Riverside Academy");
        var home = phone.Input("tap microsoft_sign_in.png");
        // The browser URL ends in the provider, a 32-hex state, the base64url challenge and S256,
        // and the sign-in then completes so Home opens.
        Assert.Matches(@"\[browser\] http://127\.0\.0\.1:\d+/api/v1/authorize/Microsoft/[0-9a-f]{32}/[A-Za-z0-9_-]+/S256", home);
        Assert.Contains("Noah Grant", home);
    }

    [Fact]
    public void Pkce_TheVerifierIs32Hex_TheChallengeIsBase64UrlOfTheBase64Sha256_AndStateIsFresh()
    {
        // The model is built with null dependencies, so only BuildAuthorizationUrl runs, without
        // the app. The private codeVerifier is read by reflection to recompute the challenge.
        var model = new RegistrationPageModel(null, null, null);
        var url = model.BuildAuthorizationUrl("Google");
        var verifier = (string)typeof(RegistrationPageModel).GetField("codeVerifier", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(model);

        Assert.Matches("^[0-9a-f]{32}$", verifier);
        var base64 = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(verifier)));
        // The challenge is not base64url of the raw hash. The hash is base64-encoded first, then
        // that text's UTF-8 bytes are base64url-encoded again, with padding trimmed and '+' and
        // '/' swapped for '-' and '_'. A 32-byte hash gives 44 base64 characters, and those 44
        // bytes give 59 characters after trimming.
        var challenge = Convert.ToBase64String(Encoding.UTF8.GetBytes(base64)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        // Uri.Segments keeps each trailing '/', so every segment is trimmed; the last four are
        // provider, state, challenge and method.
        var parts = new Uri(url).Segments.Select(s => s.TrimEnd('/')).ToArray()[^4..];
        Assert.Equal(["Google", parts[1], challenge, "S256"], parts);
        // A second URL from the same model carries a different state at Segments[^3], so state is
        // made fresh on each call.
        Assert.NotEqual(parts[1], new Uri(model.BuildAuthorizationUrl("Google")).Segments[^3].TrimEnd('/'));
    }

    [Fact]
    public void RegistrationHelp_ContactsTheSchool_AndResetsTheDailyCountOfWeakRegistrations()
    {
        using var phone = new Harness();
        void Register()
        {
            phone.Input("tap United States");
            phone.Input("tap Texas");
            phone.Input("tap Pecan Ridge Elementary");
            phone.Input("type ID 400001");
            phone.Input("tap Register");
        }
        // Three registrations with a sign-out between them succeed, and the fourth is refused with
        // ExceededText.
        for (var i = 0; i < 3; i++)
        {
            Register();
            phone.Input("tap Settings");
            phone.Input("tap Sign Out");
            phone.Input("tap Yes");
        }
        Register();
        Assert.Contains(ExceededText, phone.Screen);

        phone.Input("tap OK");
        phone.Input("tap Help");
        // Email and Call hand the school's contacts to the mail app and the dialer.
        Assert.Contains("[mail] to office@pres.example", phone.Input("tap Email"));
        Assert.Contains("[opens] tel:512-555-0400", phone.Input("tap Call"));
        // Reset clears the school's count, so after the dialog closes the same Register succeeds
        // without retyping the ID.
        Assert.Contains("Registrations have been reset", phone.Input("tap Reset"));
        phone.Input("tap OK");
        phone.Input("tap Close");
        Assert.Contains("Sofia Lopez", phone.Input("tap Register"));
    }

    [Fact]
    public void SignOut_AfterConfirming_WipesTheDeviceAndReturnsToTheCountryList()
    {
        using var phone = new Harness();
        phone.SignIn();
        phone.Input("tap Settings");
        Assert.Contains("Are you sure you want to sign out?", phone.Input("tap Sign Out"));
        // No closes the prompt and keeps the session; only Yes signs out.
        Assert.DoesNotContain("Are you sure", phone.Input("tap No"));
        Assert.True(Settings.IsLoggedIn);

        phone.Input("tap Sign Out");
        Assert.Contains("Select Country", phone.Input("tap Yes"));
        Assert.False(Settings.IsLoggedIn);
        // Concatenation checks both values in one assertion, and a null adds nothing, so null or
        // empty both pass.
        Assert.Equal("", Settings.AccessToken + Settings.SchoolCode);
        // After sign-out the local store holds no person for the school.
        Assert.Null(ServiceHelper.Resolve<Services.IDataStore>().GetPerson("MLHS").Result);
    }

    /// <summary>
    /// The verify answers: 401 a wrong code or details (above), 403 too many registrations, 410 an old app.
    /// The seed here lets MLHS ask for app 2.0, RVA (by e-mail) and CPMS allow no registration today.
    /// </summary>
    [Fact]
    public void VerifyErrors_403ShowsRegistrationsExceeded_410ShowsAppUpdateRequired_OnBothVerifyPaths()
    {
        // Here gives this source file's path, so the seed is found relative to the source tree
        // rather than the test output folder.
        var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(Here())!, "../../stubs/SchoolApi/seed.json")))!;
        // Finds a school by its Code. First throws if the seed lacks that code, so a renamed
        // school fails the test here.
        JsonNode School(string code) => seed["Schools"]!.AsArray().First(s => (string)s!["Code"] == code)!;
        School("MLHS")["MinimumAppVersion"] = "2.0";
        School("RVA")["AuthenticationMethod"] = 17;
        School("RVA")["RegistrationLimit"] = 0;
        School("CPMS")["RegistrationLimit"] = 0;
        // The edited seed is written to a temp file, the Harness is started on it, and the file is
        // deleted at the end.
        var file = Path.GetTempFileName();
        File.WriteAllText(file, seed.ToJsonString());
        using var phone = new Harness(file);
        string Email(string school, string email)
        {
            phone.Input("tap " + school);
            phone.Input("type School email address " + email);
            phone.Input("tap Register");
            phone.Input("type Enter code here " + phone.LastCode());
            var screen = phone.Input("tap Continue");
            phone.Input("tap OK");
            phone.Input("back");
            return screen;
        }
        phone.Input("tap United States");
        phone.Input("tap Texas");
        Assert.Contains("App Update Required", Email("Mella Lio High School", "ana.cruz@mlhs.example"));
        Assert.Contains(ExceededText, Email("Riverside Academy", "noah.grant@rva.example"));

        phone.Input("tap Cedar Park Middle School");
        phone.Input("type ID 200001");
        phone.Input("type Last name Diaz");
        Assert.Contains(ExceededText, phone.Input("tap Register"));
        phone.Input("tap OK");
        phone.Input("back");

        // The ID-details path shows the 410 message too, and none of the error paths leaves the
        // device signed in.
        phone.Input("tap Summit Prep High");
        phone.Input("type ID 510001");
        Assert.Contains("App Update Required", phone.Input("tap Register"));
        Assert.False(Settings.IsLoggedIn);
        File.Delete(file);
    }

    /// <summary>
    /// CallerFilePath fills path at compile time with this file's path.
    /// </summary>
    static string Here([CallerFilePath] string path = "") => path;
}
