/*
 * Drives the app through a test harness, sending text commands such as "tap Interventions" and
 * "back" and checking the screen text each returns, to cover viewing interventions, signing up by
 * date up to a daily limit, listing and cancelling sign-ups, and attendance. Two tests instead
 * build page models without running their constructors and check their flags directly. The sign-up
 * limit test reaches the date page's private limit method through reflection and calls it on
 * hand-built rows. The screen tests expect the harness's seeded data, so the names, times and
 * counts they assert must match that data.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile.Tests;

/// <summary>Jobs 35-37: interventions today and upcoming, sign up by date, my sign-ups and attendance.</summary>
[Collection("Device")]
public class InterventionsJobsTests
{
    /// <summary>
    /// Builds a date row label such as "Tuesday - " followed by the culture's short date for today
    /// plus offset, so Day(1) names tomorrow's row on the sign-up date list and in My Sign Ups.
    /// </summary>
    static string Day(int offset) => $"{DateTime.Today.AddDays(offset).DayOfWeek} - {DateTime.Today.AddDays(offset).ToShortDateString()}";

    [Fact]
    public void Interventions_TodayAndUpcoming_AndOnesDetails()
    {
        using var phone = new Harness();
        phone.SignIn();
        // The Interventions page opens on today's list, so an intervention held only on a later
        // day must be absent here.
        var today = phone.Input("tap Interventions");
        Assert.Contains("- Math Tutoring", today);
        Assert.DoesNotContain("Writing Workshop", today);

        Assert.Contains("Algebra and geometry help.", phone.Input("tap Math Tutoring"));
        phone.Input("back");
        // Upcoming entries add the day in long "dddd, MMMM d" form after the name, so tomorrow's
        // session carries tomorrow's date.
        Assert.Contains($"- Writing Workshop · {DateTime.Today.AddDays(1):dddd, MMMM d}", phone.Input("tap Upcoming"));
    }

    [Fact]
    public void InterventionSignUp_OnADate_UpToTheLimit_ShowsInMySignUps_AndCancels()
    {
        using var phone = new Harness();
        phone.SignIn();
        phone.Input("tap Interventions");
        phone.Input("tap Add Sign Ups");
        phone.Input("tap " + Day(1));
        // Two sign-ups on the same date, each with the time range the list row shows for it.
        foreach (var (name, time) in new[] { ("Math Tutoring", "07:30 - 08:15"), ("Reading Lab", "15:30 - 16:30") })
        {
            phone.Input("tap " + name);
            phone.Input("tap Sign Up");
            // The screen returned after the second Sign Up tap must show the row marked as already
            // signed up.
            Assert.Contains($"- {name} · {time} · Already signed up", phone.Input("tap Sign Up"));
        }
        // The school allows two sign-ups a day: the third is refused on the list itself.
        Assert.Contains("- Writing Workshop · 12:00 - 12:45 · ⚠ · Sign up limit reached", phone.Screen);
        // A row at the limit opens a details page without a Sign Up button, so the limit also
        // holds off the list.
        Assert.DoesNotContain("[ Sign Up ]", phone.Input("tap Writing Workshop"));

        phone.Input("back");
        phone.Input("back");
        // My Sign Ups rows carry the date label, time range and location in parentheses.
        var mine = phone.Input("tap My Sign Ups");
        Assert.Contains($"- Reading Lab · {Day(1)} · 15:30 - 16:30 (Library)", mine);
        phone.Input("tap Reading Lab");
        phone.Input("tap Cancel Sign Up");
        // After confirming the cancel, the cancelled intervention no longer appears on the
        // returned screen.
        Assert.DoesNotContain("Reading Lab", phone.Input("tap Cancel"));
    }

    [Fact]
    public void MyInterventions_AnAssignedSignUpCannotBeCancelled_AndAttendanceShows()
    {
        using var phone = new Harness();
        phone.SignIn();
        phone.Input("tap Intervention Sign Ups");
        var assigned = phone.Input("tap Peer Mentoring");
        // An assigned sign-up names who assigned it and offers no way to cancel it.
        Assert.Contains("Assigned by D. Chen", assigned);
        Assert.DoesNotContain("Cancel Sign Up", assigned);

        phone.Input("back");
        phone.Input("back");
        phone.Input("tap Profile");
        // The attendance summary gives the check-in count and the points earned for one
        // intervention.
        Assert.Contains("- Math Tutoring · 1x - 5 points earned", phone.Input("tap My Interventions"));
        // Each check-in shows its date in MM/dd/yyyy form and its time, here one a week ago.
        Assert.Contains($"- {DateTime.Today.AddDays(-7):MM/dd/yyyy} 07:31", phone.Input("tap Math Tutoring"));
    }

    /// <summary>A page model without the app's container (its constructor resolves CoreMethods from it).</summary>
    static T Model<T>() => (T)RuntimeHelpers.GetUninitializedObject(typeof(T));

    [Fact]
    public void InterventionSignUpPage_OffersSignUpWhenNotSignedUp_CancelOnlyForOwnCancellableOnes()
    {
        // Init alone sets CanSignUp and CanCancelSignUp, so an uninitialized model can be reused
        // for each case below.
        var page = Model<InterventionSignUpPageModel>();
        (bool, bool) Offers(InterventionSignUpView signUp)
        {
            page.Init(signUp);
            return (page.CanSignUp, page.CanCancelSignUp);
        }

        // Id 0 means no sign-up exists yet, so only signing up is offered.
        Assert.Equal((true, false), Offers(new() { Id = 0 }));
        // A self sign-up whose intervention allows cancelling offers cancel and not sign-up.
        Assert.Equal((false, true), Offers(new() { Id = 5, Type = InterventionSignUpTypes.SelfSignUp, InterventionAllowSelfSignUpCancel = true }));
        // An assigned sign-up offers neither button, even when the intervention allows self
        // cancel.
        Assert.Equal((false, false), Offers(new() { Id = 5, Type = InterventionSignUpTypes.Assigned, InterventionAllowSelfSignUpCancel = true }));
        // A self sign-up without the allow-cancel flag offers neither button.
        Assert.Equal((false, false), Offers(new() { Id = 5, Type = InterventionSignUpTypes.SelfSignUp }));
    }

    [Fact]
    public void SignUpLimit_CountsEnforcedSignUpsSchoolWideOrPerType()
    {
        // The limit check is private, so it is fetched by name; the test breaks if it is renamed
        // or its parameters change.
        var update = typeof(InterventionSignUpDatePageModel).GetMethod("UpdateOverSignUpLimit", BindingFlags.Instance | BindingFlags.NonPublic)!;
        bool[] Over(PersonSignUpLimitTypes type, int? limit)
        {
            InterventionSignUpView Row(int id, int typeId, bool enforced) => new()
            {
                Id = id, InterventionTypeId = typeId, InterventionEnforcePersonSignUpLimit = enforced, PersonSignUpLimitType = type, PersonSignUpLimit = limit
            };
            // Signed up: one enforced of type 1, one not enforced of type 2; open: one of each type.
            var rows = new List<InterventionSignUpView> { Row(1, 1, true), Row(2, 2, false), Row(0, 1, true), Row(0, 2, true) };
            // The method takes the whole row list and sets IsOverSignUpLimit on each row in place.
            update.Invoke(Model<InterventionSignUpDatePageModel>(), [rows]);
            return rows.Select(r => r.IsOverSignUpLimit).ToArray();
        }

        // School-wide limit 1: the one enforced sign-up (row 1) already reaches it, so every row
        // is flagged, including the non-enforced row 2.
        Assert.Equal([true, true, true, true], Over(PersonSignUpLimitTypes.School, 1));
        // With a limit of 2 the single enforced sign-up is under it, so no row is flagged.
        Assert.Equal([false, false, false, false], Over(PersonSignUpLimitTypes.School, 2));
        // Per-type limit 1: type 1 has one enforced sign-up, so both type 1 rows are flagged; type
        // 2's only sign-up is not enforced, so its count is 0 and neither type 2 row is flagged.
        Assert.Equal([true, false, true, false], Over(PersonSignUpLimitTypes.InterventionType, 1));
        // A null limit flags nothing, whatever the count.
        Assert.Equal([false, false, false, false], Over(PersonSignUpLimitTypes.School, null));
        // Limit type None flags nothing, even with a limit of 1.
        Assert.Equal([false, false, false, false], Over(PersonSignUpLimitTypes.None, 1));
    }
}
