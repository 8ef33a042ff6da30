/*
 * Runs the Flex Sessions screens end to end on a signed-in phone: today's sessions grouped by
 * track, search, a session's map location, and sign-ups across dates with replace and cancel. Some
 * tests make a second HttpClient that carries another seeded student's token and change the
 * server's state mid-flow. The phone's next request then meets a session that has just filled, or
 * a sign-up the server refuses to cancel. The last test checks the sign-up date view's rules
 * directly, without the device.
 */
using System.Net.Http.Json;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile.Tests;

[Collection("Device")]
public class FlexJobsTests
{
    /// <summary>
    /// Builds the caption that the Add Sign Ups list shows for a day counted from today: the
    /// weekday name, " - ", then the short date in the current culture. For example, offset 1 on a
    /// Monday gives "Tuesday - " followed by tomorrow's short date.
    /// </summary>
    static string Day(int offset) => $"{DateTime.Today.AddDays(offset).DayOfWeek} - {DateTime.Today.AddDays(offset).ToShortDateString()}";

    /// <summary>
    /// Acts as another student's phone. It sends the given seeded token and the school key in the
    /// headers the server reads, and relative paths resolve against the harness's server address.
    /// </summary>
    static HttpClient Student(Harness phone, string token) =>
        new() { BaseAddress = new Uri(phone.Api), DefaultRequestHeaders = { { "Token", token }, { "X-School-Key", "MLHS" } } };

    [Fact]
    public void FlexSessionsToday_GroupedByTrack_SearchedByName_OpenWithTheirMap()
    {
        using var phone = new Harness();
        phone.SignIn();
        var today = phone.Input("tap Flex Sessions");
        // Carriage returns are stripped so the pattern's \n matches line ends on any platform. The
        // pattern pins the exact order: each track heading, then its sessions, with Academic
        // before Clubs.
        Assert.Matches(@"- Academic\n- Math Help Desk[^\n]*\n- Quiet Study Hall[^\n]*\n- Reading Lab[^\n]*\n- Science Lab Makeup[^\n]*\n- Clubs\n- Chess Club[^\n]*\n- Open Art Studio", today.Replace("\r", ""));

        // Types "q" into the Search field. Only Quiet Study Hall matches, and the Clubs heading
        // disappears once none of its sessions remain.
        var found = phone.Input("type Search q");
        Assert.Contains("- Quiet Study Hall", found);
        Assert.DoesNotContain("Reading Lab", found);
        Assert.DoesNotContain("- Clubs", found);

        phone.Input("tap Quiet Study Hall");
        // Tapping the location shows a map marker with its coordinates. Upcoming then lists later
        // sessions as name · track · place.
        Assert.Contains("[map] Library at 30.2671, -97.7433", phone.Input("tap Library"));
        phone.Input("back");
        Assert.Contains("Coding Club · Clubs · Lab 7", phone.Input("tap Upcoming"));
    }

    [Fact]
    public void FlexSignUp_SignsUpForAllDates_ReplacesWithAnotherSession_AndCancels()
    {
        using var phone = new Harness();
        phone.SignIn();
        phone.Input("tap Flex Sessions");
        phone.Input("tap Add Sign Ups");
        // Day(1) is tomorrow; each session row on a date shows its current sign-up state.
        Assert.Contains("Coding Club · Sign up available", phone.Input("tap " + Day(1)));
        phone.Input("tap Coding Club");
        // This session must be taken on every upcoming date, so its confirmation differs from the
        // plain one shown for a single date.
        Assert.Contains("You must sign up for all upcoming dates. Are you sure?", phone.Input("tap SIGN UP"));
        // The row now counts this student's sign-up against the session's capacity of 20.
        Assert.Contains("Coding Club · Already signed up · Sign ups: 1 of 20", phone.Input("tap Sign Up"));

        // The Clubs track allows no self-cancel: its sign-up is replaced instead, on the later dates too.
        Assert.DoesNotContain("CANCEL SIGN UP", phone.Input("tap Coding Club"));
        // Replace lists the other sessions available that date, which the sign-up can be moved to.
        Assert.Contains("Chess Club · Replace", phone.Input("tap REPLACE SIGN UP"));
        phone.Input("tap Chess Club");
        var replaced = phone.Input("tap Sign Up");
        Assert.Contains("Chess Club · Already signed up", replaced);
        // After the replacement, Coding Club shows the limit warning because the track's daily
        // limit is now used by Chess Club.
        Assert.Contains("Coding Club · ⚠ · Sign up limit reached", replaced);

        // The Academic track allows self-cancel.
        phone.Input("tap Math Help Desk");
        Assert.Contains("Do you want to cancel this sign up?", phone.Input("tap CANCEL SIGN UP"));
        // Math Help Desk drops to 1 of 2 after the cancel, so one other sign-up remains on it.
        Assert.Contains("Math Help Desk · Sign up available · Sign ups: 1 of 2", phone.Input("tap Cancel"));

        phone.Input("back");
        // Day(3) shows that the replacement was also applied to a later date, as the all-dates
        // rule requires.
        var later = phone.Input("tap " + Day(3));
        Assert.Contains("Chess Club · Already signed up", later);
        Assert.Contains("Coding Club · ⚠ · Sign up limit reached", later);
    }

    [Fact]
    public async Task FlexSignUp_SessionFilledMeanwhile_ShowsTheServersMessage()
    {
        using var phone = new Harness();
        phone.SignIn();
        phone.Input("tap Flex Sessions");
        phone.Input("tap Add Sign Ups");
        // Reading Lab has one place on Day(2), free when this list loads.
        Assert.Contains("Reading Lab · Sign up available · Sign ups: 0 of 1", phone.Input("tap " + Day(2)));
        phone.Input("tap Reading Lab");
        // Ben takes the last place from his own phone.
        using var ben = Student(phone, "demo-ben");
        (await ben.PostAsJsonAsync("api/v2/flex/signups/add", new { Session = new { Code = "FLEX-READ" }, SignUpDate = DateTime.Today.AddDays(2) })).EnsureSuccessStatusCode();

        // The phone still shows the place as free. The server's refusal arrives only on the final
        // Sign Up, and its message is shown as received.
        Assert.Contains("Are you sure you want to sign up?", phone.Input("tap SIGN UP"));
        Assert.Contains($"Sorry, Reading Lab is full on {DateTime.Today.AddDays(2).ToShortDateString()}", phone.Input("tap Sign Up"));
        phone.Input("tap OK");
        // Going back reloads the date list, which now counts the other student's sign-up and marks
        // the session at capacity.
        Assert.Contains("Reading Lab · ⚠ · At capacity · Sign ups: 1 of 1", phone.Input("back"));
    }

    [Fact]
    public async Task MyFlexAttendance_ThenMySignUps_CancelsOne_AndKeepsTheLockedOne()
    {
        using var phone = new Harness();
        phone.SignIn();
        phone.Input("tap Profile");
        // The attendance summary counts visits per session, and the detail lists each visit's date
        // and time, yesterday at 10:00 here.
        Assert.Contains("Quiet Study Hall · 1x", phone.Input("tap My Flex Sessions"));
        Assert.Contains("- " + DateTime.Today.AddDays(-1).ToShortDateString() + " 10:00", phone.Input("tap Quiet Study Hall"));
        phone.Input("back");

        var mine = phone.Input("tap My Sign Ups");
        // My Sign Ups rows read session · track · date.
        Assert.Contains("Quiet Study Hall · Academic · " + DateTime.Today.ToShortDateString(), mine);
        phone.Input("tap Quiet Study Hall");
        phone.Input("tap Cancel Sign Up");
        mine = phone.Input("tap Cancel");
        // After the cancel, the screen returns to My Sign Ups without that row.
        Assert.DoesNotContain("Quiet Study Hall · Academic · " + DateTime.Today.ToShortDateString(), mine);

        // A place that is only a text shows, and opens no map.
        Assert.Contains("Room 210", phone.Input("tap Math Help Desk"));
        // Room 210 is a plain text location, so tapping it shows no map marker.
        Assert.DoesNotContain("[map]", phone.Input("tap Room 210"));
        phone.Input("back");

        // A sign-up assigned by a counselor offers neither cancel nor replace.
        var locked = phone.Input("tap Finals review");
        Assert.Contains("Assigned by your counselor", locked);
        Assert.DoesNotContain("Cancel Sign Up", locked);
        Assert.DoesNotContain("Replace Sign Up", locked);
        // The server refuses it too, as it refuses a sign-up on a track without self-cancel.
        using var ana = Student(phone, "demo-ana");
        // The server check: 603 is the signed-in student's locked sign-up, and 611 is the other
        // student's sign-up on a track without self-cancel. Each refusal comes back as a JSON
        // string body.
        Assert.Contains("can't be cancelled", await (await ana.DeleteAsync("api/v2/flex/signups/cancel/603")).Content.ReadFromJsonAsync<string>());
        using var ben = Student(phone, "demo-ben");
        Assert.Contains("can't be cancelled", await (await ben.DeleteAsync("api/v2/flex/signups/cancel/611")).Content.ReadFromJsonAsync<string>());
    }

    [Fact]
    public void FlexSignUpDateRules_AnExistingSignUpIsReported_BeforeLimitsAndCapacity()
    {
        // Local factory for a date view with capacity fixed at 2. A nonzero SignUpId marks an
        // existing sign-up, which the first case shows takes precedence over both a full session
        // and a reached limit.
        FlexSessionPersonSignUpDateView Date(int signUpId = 0, int count = 0, bool limit = false, bool disabled = false) =>
            new() { SignUpId = signUpId, NumberOfSignUps = count, CapacityLimitNumber = 2, SignUpLimitReached = limit, DisableSelfSignUp = disabled };

        var signedUpAndFull = Date(signUpId: 9, count: 2, limit: true);
        Assert.True(signedUpAndFull.CanSelect);
        Assert.Equal("Already signed up", signedUpAndFull.SignUpMessage);

        // The track's daily limit blocks a new sign-up, not a replacement.
        var limited = Date(limit: true);
        Assert.False(limited.CanSignUp);
        Assert.True(limited.CanReplaceSignUp);
        Assert.Equal("Sign up limit reached", limited.SignUpMessage);

        // A count of 2 against a capacity of 2 allows neither a new sign-up nor a replacement.
        var full = Date(count: 2);
        Assert.False(full.CanSelect || full.CanReplaceSignUp);
        Assert.Equal("At capacity", full.SignUpMessage);

        Assert.Equal("Not available", Date(disabled: true).SignUpMessage);
        // The string constructor makes a placeholder row that carries only a message and can never
        // be selected.
        Assert.False(new FlexSessionPersonSignUpDateView("No sessions").CanSelect);
    }
}
