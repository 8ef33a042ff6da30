using System.Text;

namespace MellaLio.Mobile.Tests;

[Collection("Device")]
public class HomeJobsTests
{
    /// <summary>What the school's staff does meanwhile, through the server's stand-in helpers.</summary>
    static void Staff(Harness phone, string path, string json)
    {
        // Posts raw JSON to a stub path with the API key header. EnsureSuccessStatusCode fails the
        // test at once if the stub rejects the change, rather than at a later screen assertion.
        using var client = new HttpClient();
        client.DefaultRequestHeaders.Add("X-Api-Key", "YOUR_API_KEY");
        client.PostAsync(phone.Api + path, new StringContent(json, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
    }

    [Fact]
    public void Dashboard_ShowsNewsMenuAndBadge_AndOnALaterStartRefetchesTheConfigurationOnceItsChangeDateMoves()
    {
        using var phone = new Harness();
        var home = phone.SignIn();
        // The header shows the person's name and a badge of 3 unread notifications from the seed.
        Assert.Contains("| Ana Cruz | [Notifications] | 3 ==", home);
        Assert.Contains("- Welcome back, Lions!", home);
        Assert.Contains("- Winter Formal tickets on sale", home);
        Assert.Contains("- Lunch Menu · This week's lunch", home);
        // No emergency is active in the seed, so the dashboard shows news.
        Assert.DoesNotContain("Emergency", home);

        // A later start (not the first of this version) keeps the stored configuration until the
        // school's change date moves: the emergency moves it, and the Home tab fetches it again.
        Assert.Contains("- Welcome back, Lions!", phone.Restart());
        // The emergency is posted after the restart, so the configuration the app stored is stale
        // from here on.
        Staff(phone, "/stub/emergency", """{"SchoolCode":"MLHS","Name":"Lockdown","StudentMessage":"Stay in your classroom.","IsDrill":true}""");
        // Leaving and re-entering Home makes the tab reload; it sees the moved change date and
        // fetches the configuration again.
        phone.Input("tab Check In");
        home = phone.Input("tab Home");
        Assert.Contains("Emergency In Progress", home);
        // While an emergency is active, it takes the place of the news.
        Assert.DoesNotContain("Welcome back, Lions!", home);
        Assert.Contains("Stay in your classroom.", phone.Input("tap Emergency In Progress"));
    }

    [Fact]
    public void NewsItemAndHomeMenuLinks_OpenTheBrowserMailAndDialer()
    {
        using var phone = new Harness();
        phone.SignIn();
        Assert.Contains("Tickets are $25 at the front office or online.", phone.Input("tap Winter Formal"));
        Assert.Contains("[opens] https://store.schoolrewards.example/mlhs/formal", phone.Input("tap https://store"));
        Assert.Contains("[opens] mailto:activities@mlhs.example", phone.Input("tap activities@mlhs.example"));
        Assert.Contains("[opens] tel:512-555-0142", phone.Input("tap 512-555-0142"));
        phone.Input("back");

        Assert.Contains("[opens] https://schoolrewards.example/mlhs", phone.Input("tap School Website"));
        Assert.Contains("[opens] https://store.schoolrewards.example/mlhs", phone.Input("tap School Store"));
        Assert.Contains("[opens] https://schoolrewards.example/mlhs/lunch", phone.Input("tap Lunch Menu"));
        // The upgrade prompt is absent for this school, in contrast with the next test.
        Assert.DoesNotContain("Please update this app", phone.Screen);
    }

    [Fact]
    public void UpgradePrompt_ShowsWhenTheSchoolsAppVersionIsNewer_AndOpensTheStore()
    {
        using var phone = new Harness();
        phone.Input("tap United States");
        phone.Input("tap Texas");
        phone.Input("tap Pecan Ridge Elementary");
        // This school registers by student ID, with no e-mailed code.
        phone.Input("type ID 400001");
        Assert.Contains("Sofia Lopez", phone.Input("tap Register"));
        // The prompt appears because this school's configured app version is newer than the app's
        // own, and tapping it opens the store page.
        Assert.Contains("[opens] https://play.google.com/store/apps/", phone.Input("tap Please update this app"));

        // Versions compare segment by segment, whatever their lengths.
        Assert.True(MellaLio.Mobile.Helpers.AppVersionHelpers.NeedAppUpgrade("1.1", "1.0.0"));
    }

    [Fact]
    public void Notifications_RecentAllAndOne_FetchOnlyWhatIsNew_AndClearTheBadge()
    {
        using var phone = new Harness();
        phone.SignIn();
        var recent = phone.Input("tap Notifications");
        Assert.Contains("- Math Tutoring today", recent);
        Assert.Contains("- Welcome to the app", recent);
        Assert.Contains("Room 210.", phone.Input("tap Math Tutoring today"));
        phone.Input("back");
        // Opening the recent list marks the notifications read, so the badge is 0 back on Home.
        Assert.Contains("[Notifications] | 0 ==", phone.Input("back"));

        // Sent after the first fetch: the badge waits for the hourly check; the incremental fetch adds
        // it to the three stored ones.
        Staff(phone, "/stub/notifications", """{"Number":"100234","Title":"Bus 12 is late","Message":"Bus 12 arrives 20 minutes late."}""");
        // The badge stays 0 here because the unread count is checked hourly, not on each visit to
        // Home.
        phone.Input("tab Check In");
        Assert.Contains("[Notifications] | 0 ==", phone.Input("tab Home"));
        // Opening the list makes an incremental fetch, which adds the new item with no popup.
        recent = phone.Input("tap Notifications");
        Assert.Contains("- Bus 12 is late", recent);
        Assert.Contains("- Welcome to the app", recent);
        Assert.DoesNotContain("popup", recent);

        var all = phone.Input("tap ViewAll");
        // The new notification appears exactly once, not once from the incremental fetch and again
        // from the full list's load.
        Assert.Single(all.Split('\n'), l => l.StartsWith("- Bus 12 is late"));
        all = phone.Input("tap ↻");
        // A refresh fetches again but still gives four rows: the three stored ones plus the new
        // one.
        Assert.Equal(4, all.Split('\n').Count(l => l.StartsWith("- ")));
        Assert.DoesNotContain("popup", all);
    }

    [Fact]
    public void AllNotifications_AfterAnEmptyStart_ARefreshShowsTheListAlone()
    {
        using var phone = new Harness();
        phone.SignIn("cara.nguyen@mlhs.example");
        phone.Input("tap Notifications");
        // This seeded student has no notifications, so the full list starts empty.
        Assert.Contains("No notifications", phone.Input("tap ViewAll"));
        Staff(phone, "/stub/notifications", """{"Number":"100812","Title":"Bus 12 is late","Message":"Bus 12 arrives 20 minutes late."}""");
        var all = phone.Input("tap ↻");
        Assert.Contains("- Bus 12 is late", all);
        // After the refresh, the empty-state text is gone and only the list shows.
        Assert.DoesNotContain("No notifications", all);
    }

    [Fact]
    public void HelpFaqAndContact_ShowTheAnswersAndReachTheSchool()
    {
        using var phone = new Harness();
        phone.SignIn();
        phone.Input("tap Settings");
        Assert.DoesNotContain("Your school will provide valid QR codes", phone.Input("tap FAQ"));
        // FAQ answers stay collapsed until their question is tapped.
        Assert.Contains("Your school will provide valid QR codes", phone.Input("tap What QR code do I scan?"));
        phone.Input("back");
        phone.Input("tap Contact");
        // Email goes through the mail composer, printed as "[mail] to", while Call opens a tel:
        // URI.
        Assert.Contains("[mail] to office@mlhs.example", phone.Input("tap Email"));
        Assert.Contains("[opens] tel:512-555-0100", phone.Input("tap Call"));
    }

    [Fact]
    public void BeaconFinder_ListsTheBeaconsInRange_WithTheSchoolsNamesOrUnknown()
    {
        using var phone = new Harness();
        phone.SignIn();
        phone.Input("tap Settings");
        phone.Input("tap Beacon Finder");
        phone.Input("beacon 102");
        phone.Input("beacon 998");
        phone.Input("tap FindBeacons");
        // The six-second wait lets the scan finish, and the empty input then re-reads the screen.
        Thread.Sleep(6000);
        var found = phone.Input("");
        Assert.Contains("- Library Beacon · 102", found);
        // 102 is known to the school and shows its name; 998 is not, so it shows as Unknown.
        Assert.Contains("- Unknown · 998", found);
    }
}
