/*
 * Signs a seeded student in through the Harness, drives the My ID and profile screens by text
 * commands, and checks the screen text each Input step returns. Day turns an offset in days from
 * today into the MM/dd/yyyy text the screens show, so expected dates move with the clock. Two
 * tests walk the same screens for the default student and for a second student signed in by
 * e-mail, and the second adds negative checks showing that each student sees only their own
 * records. The last test registers a third student by ID and birth date at a school with no store
 * and no second ID number.
 */
namespace MellaLio.Mobile.Tests;

/// <summary>The My ID tab, the profile and its personal records, surveys and polls.
/// Each test leaves Home once: a page model on Home that reappears loads its data again.</summary>
[Collection("Device")]
public class ProfileJobsTests
{
    /// <summary>
    /// Day(0) is today and Day(-7) is a week earlier. In a custom format string '/' is the current
    /// culture's date separator, so the text matches the screens only while the app formats dates
    /// under the same culture.
    /// </summary>
    static string Day(int days) => DateTime.Today.AddDays(days).ToString("MM/dd/yyyy");

    [Fact]
    public void Surveys_IdCard_Badges_Discounts_Photo_Lifeline_ForAna()
    {
        using var phone = new Harness();
        phone.SignIn();
        // A completed survey lists its completion date, here 19 days back, with its status.
        Assert.Contains($"- Lunch Menu Survey · {Day(-19)} · Completed", phone.Input("tap Surveys"));
        // A survey still open is not answered in the app: tapping it hands an https link to the
        // browser, and the next check finds the school's survey path on the screen.
        Assert.Contains("[opens] https://", phone.Input("tap School Climate Survey"));
        Assert.Contains("/MLHS/sv-ana-climate", phone.Screen);

        var id = phone.Input("tab My ID");
        Assert.Contains("Grade: 10th Grade (2026-2027)", id);
        // Each code shows as what a reader finds in it (the Device reads the code's matrix); QR Code and Barcode switch them.
        Assert.Contains("- [CODE_128 250x60: 100234] · # 100234", id);
        Assert.Contains("- [CODE_128 250x60: TX-55501] · Texas ID # TX-55501", id);
        var qr = phone.Input("tap QR Code");
        Assert.Contains("- [QR_CODE 150x150: 100234] · # 100234", qr);
        Assert.Contains("- [QR_CODE 150x150: TX-55501] · Texas ID # TX-55501", qr);
        // The QR Code toggle replaces the linear codes rather than adding to them, and Barcode
        // then switches back.
        Assert.DoesNotContain("CODE_128", qr);
        Assert.DoesNotContain("QR_CODE", phone.Input("tap Barcode"));

        // A plain badge opens its own page; the Discounts badge opens the discount list, expired ones left out.
        Assert.Contains("== ← | Honor Roll", phone.Input("tap Honor Roll"));
        phone.Input("back");
        var discounts = phone.Input("tap Discounts");
        Assert.Contains("Expires " + Day(60), discounts);
        Assert.Contains("Book Nook", discounts);
        Assert.DoesNotContain("Summer Skate", discounts);
        Assert.Contains("10% off any order with your student ID", phone.Input("tap Taco Town"));
        // The discount detail also shows the student's card number, the same value encoded on the
        // ID card.
        Assert.Contains("100234", phone.Screen);
        // Two backs are needed, one from the discount detail and one from the discount list, to
        // return to My ID.
        phone.Input("back");
        phone.Input("back");

        // Tapping the student's name on My ID opens a page titled with that name.
        Assert.Contains("== ← | Ana Cruz ==", phone.Input("tap Ana Cruz"));
        phone.Input("back");
        phone.Input("tap Lifeline");
        // Call and Text on the Lifeline page hand off to the phone's dialer and messaging with
        // fixed values.
        Assert.Contains("[dials] 988", phone.Input("tap Call"));
        Assert.Contains("[sms] to 741741: HOME", phone.Input("tap Text"));
    }

    [Fact]
    public void Profile_Points_Groups_Classes_Behaviors_Events_Tickets_Purchases_HealthCheck_ForAna()
    {
        using var phone = new Harness();
        phone.SignIn();
        var profile = phone.Input("tap Profile");
        // Profile shows the current balance and the total earned side by side, and the Rewards
        // tests start from this same balance.
        Assert.Contains("130 Points", profile);
        Assert.Contains("160 Points Earned", profile);
        Assert.Contains("Star Rank: 4", profile);
        // Periods breaks the points down by period, with a percentile column.
        Assert.Contains("- Total Points Earned · 120 · Percentile · 100", phone.Input("tap Periods"));
        phone.Input("back");
        var groups = phone.Input("tap Groups");
        Assert.Contains("- Phoenix · 200 points", groups);
        Assert.Contains("- Robotics Team · 400 points", groups);
        phone.Input("back");
        Assert.Contains("Completed", phone.Input("tap Health Check"));
        phone.Input("back");
        Assert.Contains("- Robotics Lab · Electives", phone.Input("tap My Classes"));
        phone.Input("back");

        Assert.Contains($"- Pep Rally · {Day(-7)} - 5 points earned", phone.Input("tap My Events"));
        // Tapping an event in My Events lists each of its check-ins with date and time.
        var checkIns = phone.Input("tap Open Gym");
        Assert.Contains(Day(-10) + " 07:05", checkIns);
        Assert.Contains(Day(-3) + " 07:10", checkIns);
        phone.Input("back");
        phone.Input("back");

        Assert.Contains($"- Winter Formal · {Day(0)} - Guest Ticket · PAID", phone.Input("tap My Tickets"));
        phone.Input("back");
        Assert.Contains("Lions Hoodie", phone.Input("tap My Purchases"));
        phone.Input("back");
        Assert.Contains("- Helping Others · 2x - 10 points earned", phone.Input("tap My Behaviors"));
        // Tapping a behavior opens its detail, with the note recorded for it.
        Assert.Contains("Stayed to clean up the lab.", phone.Input("tap Helping Others"));
    }

    [Fact]
    public void Polls_IdCard_Badges_Discounts_ForBen()
    {
        using var phone = new Harness();
        phone.SignIn("ben.okafor@mlhs.example");
        Assert.Contains("- Student Council Election · " + Day(0) + " · Completed", phone.Input("tap Voting"));
        Assert.Contains("== ← | Completed ==", phone.Input("tap Student Council Election"));

        var id = phone.Input("tab My ID");
        Assert.Contains("- [CODE_128 250x60: 100567] · # 100567", id);
        Assert.Contains("- [CODE_128 250x60: TX-55502] · Texas ID # TX-55502", id);
        // Honor Roll belongs to the first student's card. This card has a No Privileges badge
        // instead, which opens its own page like any plain badge.
        Assert.DoesNotContain("Honor Roll", id);
        Assert.Contains("== ← | No Privileges", phone.Input("tap No Privileges"));
        phone.Input("back");
        // The two screens are joined, so the offer text may sit on either the list or the detail.
        Assert.Contains("15% off used books", phone.Input("tap Discounts") + phone.Input("tap Book Nook"));
        Assert.Contains("100567", phone.Screen);
    }

    [Fact]
    public void Profile_Points_Groups_Classes_Behaviors_Events_Tickets_Purchases_HealthCheck_ForBen()
    {
        using var phone = new Harness();
        phone.SignIn("ben.okafor@mlhs.example");
        var profile = phone.Input("tap Profile");
        Assert.Contains("85 Points", profile);
        Assert.Contains("Star Rank: 2", profile);
        var groups = phone.Input("tap Groups");
        Assert.Contains("- Griffin · 205 points", groups);
        Assert.Contains("- Marching Band · 205 points", groups);
        // The negative checks in this test name records the first student has, so a pass shows
        // that these lists are kept per student.
        Assert.DoesNotContain("Robotics", groups);
        phone.Input("back");
        Assert.Contains("Not Completed", phone.Input("tap Health Check"));
        phone.Input("back");
        Assert.DoesNotContain("Robotics Lab", phone.Input("tap My Classes"));
        Assert.Contains("- Biology · Science", phone.Screen);
        phone.Input("back");
        Assert.DoesNotContain("Football", phone.Input("tap My Events"));
        Assert.Contains(Day(-2) + " 07:20", phone.Input("tap Open Gym"));
        // The check-in three days back belongs to the first student's Open Gym list and must not
        // show here.
        Assert.DoesNotContain(Day(-3), phone.Screen);
        phone.Input("back");
        phone.Input("back");
        Assert.DoesNotContain("Winter Formal", phone.Input("tap My Tickets"));
        phone.Input("back");
        Assert.Contains("Band Camp T-Shirt", phone.Input("tap My Purchases"));
        phone.Input("back");
        Assert.Contains("- Prepared for Class · 1x - 2 points earned", phone.Input("tap My Behaviors"));
    }

    [Fact]
    public void WithoutSecondNumberBadgesOrStore_TheCardShowsOneNumber_AndBehaviorsOpenTheViewOnlyList()
    {
        using var phone = new Harness();
        // Registration goes through ID and birth date at a school whose card carries a single
        // number and which has no store, rather than through SignIn.
        phone.Input("tap United States");
        phone.Input("tap Texas");
        phone.Input("tap Lakeview High School");
        phone.Input("type ID 300001");
        phone.Input("type date 2011-01-20");
        phone.Input("tap Register");
        var profile = phone.Input("tap Profile");
        Assert.Contains("- My Behaviors", profile);
        // With no store, Profile leaves out My Purchases but keeps My Behaviors.
        Assert.DoesNotContain("My Purchases", profile);
        // The view-only list separates count and points with '·' where the full list uses '-', and
        // tapping a row opens no detail page.
        Assert.Contains("- On Time · 1x · 1 point earned", phone.Input("tap My Behaviors"));
        Assert.DoesNotContain("== ← | On Time", phone.Input("tap On Time"));

        var id = phone.Input("tab My ID");
        Assert.Contains("- [CODE_128 250x60: 300001] · # 300001", id);
        // No labelled second number, like the state ID row on the other cards, appears.
        Assert.DoesNotContain(" ID # ", id);
    }
}
