/*
 * Drives a simulated phone through the activities and events screens with text commands and checks
 * the text each command returns. It also tests the activity page model's sign-up flags and the
 * school service's upcoming filter without a phone. The class is in the xUnit "Device" collection,
 * so these tests never run in parallel with other tests of that collection. Each phone Harness is
 * disposed when its test ends.
 */
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile.Tests;

/// <summary>Jobs 32-34: school activities (sign up, cancel), my activities and sign-ups, school events.</summary>
[Collection("Device")]
public class ActivitiesJobsTests
{
    [Fact]
    public async Task SchoolActivities_SignUpReloadsTheList_AFullOneShowsWhy_AndCancel()
    {
        // Each test builds and signs in its own phone; every later Input acts on whatever screen
        // the previous Input left open, so the order of the taps matters.
        using var phone = new Harness();
        phone.SignIn();
        phone.Input("tap Activities");
        phone.Input("tap Robotics Club");
        // The first Sign Up tap is not checked. Only the text after the second tap is asserted,
        // and it shows the list with Robotics Club marked as already signed up.
        phone.Input("tap Sign Up");
        // The sign-up line starts with an icon glyph.
        Assert.Matches(@"- Robotics Club · \W+Already signed up", phone.Input("tap Sign Up"));

        // Debate Team has one seat left when Ana opens it; Ben takes it before she confirms.
        phone.Input("tap Debate Team");
        // A second HTTP client posts a sign-up for activity 3 straight to the server as another
        // student, with the same school key header. The server then counts the last seat as taken
        // while the phone still shows the page it opened before that.
        using var ben = new HttpClient { BaseAddress = new Uri(phone.Api), DefaultRequestHeaders = { { "Token", "demo-ben" }, { "X-School-Key", "MLHS" } } };
        (await ben.PostAsJsonAsync("activities/person/signups/add", new { Activity = new { Id = 3 }, Source = new { Id = 10 } })).EnsureSuccessStatusCode();
        phone.Input("tap Sign Up");
        // Carriage returns are removed so this multi-line match holds whatever line endings the
        // returned text uses.
        Assert.Contains("Not Signed Up\n×\nSorry, Debate Team is full", phone.Input("tap Sign Up").Replace("\r", ""));
        phone.Input("tap OK");
        phone.Input("back");

        // Robotics Club, signed up for earlier in this test, now offers cancellation instead of
        // sign-up.
        Assert.Contains("[ Cancel Sign Up ]", phone.Input("tap Robotics Club"));
        phone.Input("tap Cancel Sign Up");
        Assert.Matches(@"- Robotics Club · \W+Sign up available!", phone.Input("tap Cancel"));
    }

    [Fact]
    public void MyActivities_ListsThem_AndASignUpCancelsUnlessParticipating()
    {
        using var phone = new Harness();
        phone.SignIn();
        phone.Input("tap Profile");
        var mine = phone.Input("tap My Activities");
        // Both activities must appear on consecutive lines in this order; carriage returns are
        // removed for the same reason as above.
        Assert.Contains("- Chess Club · 10 points earned\n- Marching Band · 25 points earned", mine.Replace("\r", ""));

        Assert.Contains("- Marching Band · Participating", phone.Input("tap My Sign Ups"));
        // The first Cancel is not checked; after the second one Chess Club is gone. The Cancel
        // after that is for Marching Band, a participating sign-up, and it is refused.
        phone.Input("tap Cancel");
        var left = phone.Input("tap Cancel");
        Assert.DoesNotContain("Chess Club", left);
        Assert.Contains("Cannot Cancel", phone.Input("tap Cancel"));
    }

    [Fact]
    public void SchoolEvents_TodayAndUpcoming_AndAnEventsMapAndLink()
    {
        using var phone = new Harness();
        phone.SignIn();
        // The Events tab opens on today's events: the art show is listed, and the concert, which
        // comes later, is not.
        var today = phone.Input("tap Events");
        Assert.Contains("- Winter Art Show", today);
        Assert.DoesNotContain("Band Concert", today);

        phone.Input("tap Winter Art Show");
        // The Map and link taps are checked by the [map] and [opens] lines in the returned text,
        // which name the place or address.
        Assert.Contains("[map] Art Wing at 30.2672, -97.7431", phone.Input("tap Map"));
        Assert.Contains("[opens] https://schoolrewards.example/mlhs/art", phone.Input("tap https://schoolrewards.example/mlhs/art"));
        phone.Input("back");

        // Upcoming excludes today's art show; Pep Rally must be absent as well.
        var upcoming = phone.Input("tap Upcoming Events");
        Assert.Contains("- Band Concert", upcoming);
        Assert.Contains("- College Fair", upcoming);
        Assert.DoesNotContain("Winter Art Show", upcoming);
        Assert.DoesNotContain("Pep Rally", upcoming);
    }

    /// <summary>A page model without the app's container (its constructor resolves CoreMethods from it).</summary>
    static T Model<T>() => (T)RuntimeHelpers.GetUninitializedObject(typeof(T));

    [Fact]
    public void ActivitySignUp_IsOfferedWhileOpenAndNotFull_CancelOnlyToNonParticipants()
    {
        // The model is created without running its constructor, so only what these checks read is
        // set, by assigning Activity before each read.
        var page = Model<SchoolActivityPageModel>();
        (bool, bool) Offers(ActivityView activity)
        {
            page.Activity = activity;
            return (page.CanSignUp, page.CanCancelSignUp);
        }

        // Sign-up is offered when AllowSignUp is set and either the limit is 0 (no limit: 40 taken
        // still offers it) or fewer are taken than the limit (2 with 1 taken offers it, 2 with 2
        // does not). An existing sign-up turns sign-up off and offers cancel, unless that sign-up
        // is a participant one.
        Assert.Equal((true, false), Offers(new() { AllowSignUp = true, SignUpLimitNumber = 0, NumberOfSignUps = 40 }));
        Assert.Equal((true, false), Offers(new() { AllowSignUp = true, SignUpLimitNumber = 2, NumberOfSignUps = 1 }));
        Assert.Equal((false, false), Offers(new() { AllowSignUp = true, SignUpLimitNumber = 2, NumberOfSignUps = 2 }));
        Assert.Equal((false, false), Offers(new() { AllowSignUp = false }));
        Assert.Equal((false, true), Offers(new() { AllowSignUp = true, SignUp = new() { Id = 7 } }));
        Assert.Equal((false, false), Offers(new() { AllowSignUp = true, SignUp = new() { Id = 7, IsParticipant = true } }));
        // This is checked with the last activity set, the one with a participant sign-up.
        Assert.False(page.ShowSignUpOptions);
    }

    [Fact]
    public async Task UpcomingEventsAndInterventions_AreThoseAfterToday()
    {
        // The "s" format writes a sortable date and time without a zone; both values are at
        // midnight.
        var today = DateTime.Today.ToString("s");
        var tomorrow = DateTime.Today.AddDays(1).ToString("s");
        // Each canned route answers one item dated today and one dated tomorrow. Events carry
        // "date" and interventions carry "startDate", so both fields are tested.
        var server = new MappingTests.ServerAnswers(new()
        {
            ["/events/upcoming"] = $$"""[{"code":"E0","date":"{{today}}"},{"code":"E1","date":"{{tomorrow}}"}]""",
            ["/intervention/upcoming"] = $$"""[{"code":"I0","startDate":"{{today}}"},{"code":"I1","startDate":"{{tomorrow}}"}]""",
        });
        var service = new SchoolService(new Bootstrapper().Automapper().CreateMapper(), null, new ApiService(server, new NetworkService()));

        // Only the item dated after today may remain in each list.
        Assert.Equal("E1", Assert.Single((await service.GetSchoolUpcomingEvents()).Items).Code);
        Assert.Equal("I1", Assert.Single((await service.GetSchoolUpcomingInterventions()).Items).Code);
    }
}
