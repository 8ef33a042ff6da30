/*
 * Drives the simulated phone through the Check In tab and checks the text it answers: finding
 * items by beacon or location, entering codes, scanning QR codes, the history and the help. The
 * last test calls the check-in service directly, with scripted HTTP answers and a data store in a
 * temporary database file, and checks how each server result is read and which items the store
 * keeps. The class is in the "Device" collection, so its tests do not run in parallel with others
 * in that collection.
 */
using System.Net;
using MellaLio.Device;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Api;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile.Tests;

/// <summary>The Check In tab: beacon and location search, codes, QR codes, the history.</summary>
[Collection("Device")]
public class CheckInJobsTests
{
    [Fact]
    public void FindEvents_ByBeaconAndLocation_ChecksInAndOut_OrAsksForLocation()
    {
        using var phone = new Harness();
        phone.SignIn();
        phone.Input("tab Check In");
        phone.Input("location 30.2800 -97.7431");
        // At the first position, with no beacon heard, Find Events finds nothing.
        Assert.Contains("Sorry, no events found nearby", phone.Input("tap Find Events"));
        phone.Input("tap OK");

        // Beacon 101 is the basketball game's (in-out); the art show's radius (100 m) holds this spot.
        phone.Input("beacon 101");
        phone.Input("location 30.2672 -97.7431");
        // One search finds both items: the game through beacon 101 and the art show through the
        // position. The Math Help Desk must not be found from here.
        var found = phone.Input("tap Find Events");
        Assert.Contains("- Basketball vs. Westlake · Available for check in - 10 points", found);
        Assert.Contains("- Winter Art Show · Available for check in - 5 points", found);
        Assert.DoesNotContain("Math Help Desk", found);

        // Tapping an item asks whether to check in or out, depending on its state. The game is
        // tapped again after its check-in, and this time it asks to check out.
        Assert.Contains("Do you want to CHECK IN to this event?", phone.Input("tap Basketball vs. Westlake"));
        Assert.Contains("- Basketball vs. Westlake · Checked in", phone.Input("tap Check In"));
        phone.Input("tap Winter Art Show");
        phone.Input("tap Check In");
        // The art show, checked in just before, answers with the already-checked-in message
        // instead of a new check-in.
        Assert.Contains("You have already checked in!", phone.Input("tap Winter Art Show"));
        phone.Input("tap OK");
        Assert.Contains("Do you want to CHECK OUT of this event?", phone.Input("tap Basketball vs. Westlake"));
        Assert.Contains("- Basketball vs. Westlake · Checked out", phone.Input("tap Check Out"));

        // An intervention by beacon; a flex session by location, refused by the server's rules.
        phone.Input("beacon 102");
        // Find Events is run again after each beacon or position change; the Reading Lab is then
        // tapped from the new results.
        phone.Input("tap Find Events");
        phone.Input("tap Reading Lab");
        Assert.Contains("- Reading Lab · Checked in", phone.Input("tap Check In"));
        phone.Input("location 30.2690 -97.7410");
        phone.Input("tap Find Events");
        phone.Input("tap Math Help Desk");
        // The flex session is found and offered, but the check-in is refused.
        Assert.Contains("Sorry, you are restricted from checking in", phone.Input("tap Check In"));
        phone.Input("tap OK");

        // Location refused: the app explains, asks, then shows the refusal.
        phone.Input("deny location");
        // With location denied, the first tap explains the need, and OK leads to the refusal
        // message.
        Assert.Contains("Location Access Needed", phone.Input("tap Find Events"));
        Assert.Contains("You must enable location access to use this feature", phone.Input("tap OK"));
    }

    [Fact]
    public void CheckInCode_WrongCode_Location_CheckInOut_ThenTheHistory()
    {
        using var phone = new Harness();
        phone.SignIn();
        phone.Input("tab Check In");
        string Code(string code)
        {
            // Each attempt opens the code screen, types the code into the field labelled "Type
            // code here", and searches.
            phone.Input("tap Check In Code");
            phone.Input("type Type code here " + code);
            return phone.Input("tap Find Event");
        }

        Assert.Contains("Sorry, nothing was found for this code", Code("NOPE1"));
        phone.Input("tap OK");
        // DEMO7 asks for the location: 50 m around Lab 7.
        phone.Input("location 30.2700 -97.7400");
        // DEMO7 is refused at the first spot and found at the second. Its check-in is then refused
        // because the attendee limit has been reached.
        Assert.Contains("We cannot confirm your location at this event", Code("DEMO7"));
        phone.Input("tap OK");
        phone.Input("location 30.2681 -97.7421");
        Assert.Contains("Robotics Demo", Code("DEMO7"));
        Assert.Contains("Sorry, the attendee limit has been reached", phone.Input("tap Check In"));
        phone.Input("tap OK");

        // FORMAL26 goes through check-in, a second lookup that offers check-out, and a third
        // lookup that reports it is already checked out.
        Code("FORMAL26");
        Assert.Contains("- Winter Formal · Checked in", phone.Input("tap Check In"));
        Assert.Contains("Do you want to CHECK OUT of this event?", Code("FORMAL26"));
        phone.Input("tap Check Out");
        Assert.Contains("You have already checked out!", Code("FORMAL26"));
        phone.Input("tap OK");

        var history = phone.Input("tap History");
        // The history shows the formal with its arrival and departure date-times. The refused
        // Robotics Demo check-in leaves no entry.
        Assert.Matches(@"- Winter Formal · [\d/]+ [\d:]+ - [\d/]+ [\d:]+", history);
        Assert.DoesNotContain("Robotics Demo", history);
        phone.Input("back");
        phone.Input("tap Help");
        Assert.Contains("any check ins performed on this device", phone.Input("tap What is check in history?"));
    }

    [Fact]
    public void Scan_QrCode_ChecksInThenOut_AfterTheCameraPermission()
    {
        using var phone = new Harness();
        phone.SignIn();
        phone.Input("tab Check In");
        // Scan must be tapped before each scan; an unknown code gives the not-found message.
        phone.Input("tap Scan");
        Assert.Contains("Sorry, nothing was found for this QR code", phone.Input("scan NOPE"));
        phone.Input("tap OK");
        phone.Input("tap Scan");
        Assert.Contains("Math Tutoring", phone.Input("scan TUTOR-MATH"));
        Assert.Contains("- Math Tutoring · Checked in", phone.Input("tap Check In"));
        // Tapping a checked-in QR item does not check it out; it only says to scan the same code
        // again.
        Assert.Contains("Scan the same QR code again to check out", phone.Input("tap Math Tutoring"));
        phone.Input("tap OK");
        phone.Input("tap Scan");
        Assert.Contains("Do you want to CHECK OUT?", phone.Input("scan TUTOR-MATH"));
        Assert.Contains("- Math Tutoring · Checked out", phone.Input("tap Check Out"));

        phone.Input("deny camera");
        // With the camera denied, tapping Scan returns text that still shows the Check In screen
        // header.
        Assert.Contains("== Check In |", phone.Input("tap Scan"));
    }

    /// <summary>An IClient that answers each call with the next of the given answers.</summary>
    private class ScriptedClient(params HttpResponseMessage[] answers) : IClient
    {
        /// <summary>
        /// This counts calls: each call returns answers[_calls] and then advances the count. A
        /// client scripted with one answer serves one call, and a second call throws
        /// IndexOutOfRangeException.
        /// </summary>
        private int _calls;
        private Task<HttpResponseMessage> Next() => Task.FromResult(answers[_calls++]);
        public Task<HttpResponseMessage> GetAsync(Uri uri) => Next();
        public Task<HttpResponseMessage> TokenGetAsync(Uri uri) => Next();
        public Task<HttpResponseMessage> PostAsync<T>(string schoolCode, Uri uri, T value) => Next();
        public Task<HttpResponseMessage> TokenPostAsync<T>(Uri uri, T value) => Next();
        public Task<HttpResponseMessage> TokenPutAsync<T>(Uri uri, T value) => Next();
        public Task<HttpResponseMessage> TokenDeleteAsync(Uri uri) => Next();
    }

    [Fact]
    public async Task CheckInService_ReadsEachServerResult_AndKeepsAvailableCheckInsInSqlite()
    {
        // The Phone is built with a loopback address and a fresh temporary folder and then
        // discarded. Every service in this test gets its HTTP answers from a ScriptedClient.
        _ = new Phone("http://127.0.0.1:9/", Directory.CreateTempSubdirectory().FullName);
        Settings.SchoolCode = "MLHS";
        // One store in its own temporary folder is shared by every service below, so what one
        // service saves, the next one reads.
        var store = new DataStore(Path.Combine(Directory.CreateTempSubdirectory().FullName, AppConstants.DatabaseFilename));
        var mapper = new Bootstrapper().Automapper().CreateMapper();
        // Each call builds a new service whose client holds one response with the given status and
        // body, so each service instance answers at most one HTTP call.
        CheckInService Service(HttpStatusCode status, string body = "") =>
            new(mapper, store, new ApiService(new ScriptedClient(new HttpResponseMessage(status) { Content = new StringContent(body) }), new NetworkService()));
        // In this $$ raw string, {{...}} is the interpolation and single braces are literal JSON.
        // The body carries attendee Id 7 and the result as its integer enum value.
        static string Result(CheckInResults result) => $$"""{"Id":7,"Result":{{(int)result}},"ArrivedDateLocal":"2026-12-14T08:00:00","DepartedDateLocal":"2026-12-14T09:00:00"}""";
        // Each item uses the code method with check-in code "C-" plus the type name, for example
        // "C-Event", which the code lookup below uses.
        AvailableCheckInView Item(CheckInItemTypes type) => new() { Type = type, Method = CheckInMethods.Code, CheckInCode = "C-" + type, Code = "X", Name = "X" };

        // The server's CheckInResults, per item type, as the app reads them.
        foreach (var (type, result, expected) in new[]
                 {
                     (CheckInItemTypes.Event, CheckInResults.AlreadyCheckedIn, AttendeeResults.AlreadyCheckedIn),
                     (CheckInItemTypes.Event, CheckInResults.AlreadyCheckedOut, AttendeeResults.AlreadyCheckedOut),
                     (CheckInItemTypes.Event, CheckInResults.NotTicketed, AttendeeResults.NotTicketed),
                     (CheckInItemTypes.Event, CheckInResults.NoPrivileges, AttendeeResults.NoPrivileges),
                     (CheckInItemTypes.Event, CheckInResults.NotFound, AttendeeResults.Error),
                     (CheckInItemTypes.Intervention, CheckInResults.NotSignedUp, AttendeeResults.NotSignedUp),
                     (CheckInItemTypes.Intervention, CheckInResults.NotEligible, AttendeeResults.NotEligible),
                     (CheckInItemTypes.FlexSession, CheckInResults.Restricted, AttendeeResults.Restricted),
                     (CheckInItemTypes.FlexSession, CheckInResults.LimitReached, AttendeeResults.AtLimit),
                 })
        {
            // A fresh service per case gives each check-in call its own single scripted answer.
            var service = Service(HttpStatusCode.OK, Result(result));
            var answer = type switch
            {
                CheckInItemTypes.Event => await service.CheckInEventAttendee(Item(type)),
                CheckInItemTypes.Intervention => await service.CheckInInterventionAttendee(Item(type)),
                _ => await service.CheckInFlexSessionAttendee(Item(type))
            };
            // Comparing tuples puts the type and server result into the failure message, so a
            // failing row shows which case broke.
            Assert.Equal((type, result, expected), (type, result, answer));
        }
        // A 500 answer with an empty body is read as Error.
        Assert.Equal(AttendeeResults.Error, await Service(HttpStatusCode.InternalServerError).CheckInEventAttendee(Item(CheckInItemTypes.Event)));
        // A code item is stored only once the server checked it in.
        Assert.Empty(await store.GetOpenAvailableEvents());

        // A CheckedIn answer stores the item. The lookup by "C-Event" then finds one entry:
        // checked in, with attendee 7, and able to check out.
        Assert.Equal(AttendeeResults.CheckedIn, await Service(HttpStatusCode.OK, Result(CheckInResults.CheckedIn)).CheckInEventAttendee(Item(CheckInItemTypes.Event)));
        var stored = Assert.Single(await Service(HttpStatusCode.OK).GetCheckInCodeAvailableCheckInsView("C-Event"));
        Assert.Equal((CheckInStatus.CheckedIn, 7, true), (stored.CheckInStatus, stored.AttendeeId, stored.CanCheckOut));
        // A 404 on check-out is read as already checked out. The same stored item is then checked
        // out with an OK answer.
        Assert.Equal(AttendeeResults.AlreadyCheckedOut, await Service(HttpStatusCode.NotFound).CheckOutEventAttendee(stored.Id));
        Assert.Equal(AttendeeResults.CheckedOut, await Service(HttpStatusCode.OK).CheckOutEventAttendee(stored.Id));
        // The history for the school then holds the single entry, now with a departure date.
        var history = Assert.Single(await Service(HttpStatusCode.OK).GetCheckIns("MLHS"));
        Assert.True(history.HasDepartedDate);

        // Found items stay listed (open) until closed; a closed one is still found by its code, marked closed.
        var service2 = Service(HttpStatusCode.OK);
        // An item found by beacon 101 is added and its id returned. While open it is listed and
        // can be checked in. Once closed it leaves the open list, but a lookup by its code "B"
        // still finds it, marked closed.
        var id = await service2.AddAvailableCheckIn(CheckInMethods.Beacon, 101, new CheckInItem { Code = "B", Name = "B", CheckInType = CheckInTypes.CheckInOnly });
        Assert.Contains(await service2.GetOpenAvailableCheckInsView(), x => x.Id == id && x.CanCheckIn);
        await service2.CloseAvailableCheckIn(id);
        Assert.DoesNotContain(await service2.GetOpenAvailableCheckInsView(), x => x.Id == id);
        Assert.True(Assert.Single(await service2.GetAvailableCheckInsView("B")).IsClosed);

        // In-only items offer no check-out; in-out ones do.
        Assert.Equal((false, true), (new CheckInItem { CheckInType = CheckInTypes.CheckInOnly }.CanCheckOut, new CheckInItem { CheckInType = CheckInTypes.CheckInOut }.CanCheckOut));
    }
}
