using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

namespace MellaLio.Mobile.Tests;

/// <summary>Hall passes: request from the list, the live timer, close, scan a location's QR code.</summary>
[Collection("Device")]
public class HallPassJobsTests
{
    /// <summary>A student's other phone (a seeded token) asks the server meanwhile.</summary>
    static HttpResponseMessage Elsewhere(Harness phone, string path, string passCode = null, string token = "demo-ana")
    {
        using var client = new HttpClient();
        client.DefaultRequestHeaders.Add("Token", token);
        client.DefaultRequestHeaders.Add("X-School-Key", "MLHS");
        var url = phone.Api + "/api/v2/hallpass/" + path;
        return (passCode == null ? client.DeleteAsync(url) : client.PostAsJsonAsync(url, new { HallPass = new { Code = passCode } })).Result;
    }

    /// <summary>The page model behind the Hall Pass page on screen.</summary>
    static HallPassPageModel Model() => Application.Current.Dispatcher.DispatchAsync(() => (HallPassPageModel)Shell.Current.CurrentPage.BindingContext).Result;

    /// <summary>The screen a second later, once the pass timer has ticked.</summary>
    static string Later(Harness phone)
    {
        Thread.Sleep(1500);
        return phone.Input("");
    }

    static string Seed(Action<JsonNode> change)
    {
        var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(Here())!, "../../stubs/SchoolApi/seed.json")))!;
        change(seed);
        var file = Path.GetTempFileName();
        File.WriteAllText(file, seed.ToJsonString());
        return file;
    }

    static string Here([CallerFilePath] string path = "") => path;

    [Fact]
    public void RequestAPass_ItRuns_ASecondIsRefused_CloseIt_ThenScheduledAndCompleted()
    {
        using var phone = new Harness();
        phone.SignIn();
        Assert.Contains("No Hall Pass", phone.Input("tap Hall Passes"));
        Assert.Contains("(Restroom (5 mins) | Nurse (10 mins) | Front Office (10 mins) | Library (15 mins))", phone.Input("tap Add Pass"));
        phone.Input("type Choose hall pass Restroom");
        Assert.Contains("Do you want to add this hall pass?", phone.Input("tap Add"));
        Assert.Contains("[ Close Pass ]", phone.Input("tap Add"));
        Assert.Matches(@"Restroom\s+00:04:[45]\d", Later(phone));
        Assert.Equal(("#2E7D32", Colors.White), (Model().BackgroundColor.ToArgbHex(), Model().TextColor));

        Assert.Contains("Do you want to close this hall pass?", phone.Input("tap Close Pass"));
        Assert.Contains("No Hall Pass", phone.Input("tap Close"));

        // The list is open when Ana's other phone opens a pass: this request is a second one.
        phone.Input("tap Add Pass");
        Elsewhere(phone, "add", "NURSE").EnsureSuccessStatusCode();
        phone.Input("type Choose hall pass Library");
        phone.Input("tap Add");
        Assert.Contains("You already have an existing hall pass!", phone.Input("tap Add"));
        phone.Input("tap OK");
        Assert.Contains("Nurse", phone.Input("tap ↻"));

        var upcoming = phone.Input("tap Upcoming Passes");
        Assert.Matches(@"- Front Office · \S+ \S+ \(10 mins\) · Added by P. Patel", upcoming);
        Assert.Matches(@"- Restroom · Ended at \S+ \S+ · Less than 1 minute\n- Restroom · Ended at .* · 4 minutes", phone.Input("tap Completed Passes").ReplaceLineEndings("\n"));
    }

    [Fact]
    public void ScanALocationsQrCode_OpensAPass_ScanAgainClosesIt_TheCameraAskedFirst()
    {
        using var phone = new Harness();
        phone.SignIn();
        phone.Input("tap Hall Passes");
        var scanner = phone.Input("tap Scan Pass");
        Assert.Contains("[permission] Camera: Granted", scanner);
        Assert.Contains("Scan valid QR code", scanner);
        var open = phone.Input("scan HP-LIBRARY");
        Assert.Contains("Library Desk", open);
        Assert.DoesNotContain("Close Pass", open);
        Assert.Matches(@"Library Desk\s+00:14:[45]\d", Later(phone));

        phone.Input("tap Scan Pass");
        Assert.Contains("No Hall Pass", phone.Input("scan HP-LIBRARY"));
        phone.Input("tap Upcoming Passes");
        Assert.Contains("- Library · Ended at", phone.Input("tap Completed Passes"));
        phone.Input("back");
        phone.Input("back");

        phone.Input("deny Camera");
        Assert.DoesNotContain("Scan valid QR code", phone.Input("tap Scan Pass"));
    }

    /// <summary>
    /// What the app shows for each answer to a request (the server's limits, an unknown QR code, no
    /// choice), and for a close that the server refuses; with the timer off, a pass shows as ACTIVE.
    /// </summary>
    [Fact]
    public void RequestAnswers_ShowTheAppsMessages_AndAClosedPassCannotBeClosedAgain()
    {
        var seed = Seed(s => s["Schools"]![0]!["Configuration"]!["ShowHallPassDurationTimer"] = false);
        using var phone = new Harness(seed);
        phone.SignIn();
        phone.Input("tap Hall Passes");
        string Request(string pass)
        {
            phone.Input("tap Add Pass");
            if (pass != null) phone.Input("type Choose hall pass " + pass);
            phone.Input("tap Add");
            var screen = pass == null ? phone.Screen : phone.Input("tap Add");
            phone.Input("tap OK");
            return screen;
        }
        Assert.Contains("You must select a hall pass to continue", Request(null));

        // The library takes one student at a time, and Ben is there.
        Elsewhere(phone, "add", "LIB", "demo-ben").EnsureSuccessStatusCode();
        Assert.Contains("This hall pass is currently not available", Request("Library"));

        // Two nurse visits a day: Ana's other phone has used both.
        for (var i = 0; i < 2; i++)
        {
            var id = (int)JsonNode.Parse(Elsewhere(phone, "add", "NURSE").Content.ReadAsStringAsync().Result)!["Id"]!;
            Elsewhere(phone, "close/" + id).EnsureSuccessStatusCode();
        }
        Assert.Contains("You have reached the daily limit for this hall pass", Request("Nurse"));

        phone.Input("tap Add Pass");
        phone.Input("type Choose hall pass Front Office");
        phone.Input("tap Add");
        Assert.Matches(@"Front Office\s+ACTIVE", phone.Input("tap Add"));
        Assert.Equal(("#F9A825", Colors.Black), (Model().BackgroundColor.ToArgbHex(), Model().TextColor));

        // Closed on the other phone meanwhile: this close is refused.
        Elsewhere(phone, "close/" + Model().PersonHallPass.Id).EnsureSuccessStatusCode();
        phone.Input("tap Close Pass");
        Assert.Contains("There was a problem closing this hall pass", phone.Input("tap Close"));
        phone.Input("tap OK");

        phone.Input("tap Scan Pass");
        Assert.Contains("There was an issue processing your request", phone.Input("scan HP-GYM"));
        Assert.Contains("== ← | Hall Pass", phone.Input("tap OK"));
        File.Delete(seed);
    }

    /// <summary>A pass that a teacher opened and that ran out 15 minutes ago: red, counting up, not closable here.</summary>
    [Fact]
    public void AnExpiredPass_CountsUpInRed_AndOnlyTheStudentsOwnPassesCloseHere()
    {
        var seed = Seed(s => s["Persons"]!.AsArray().First(p => (int)p!["Id"]! == 1001)!["HallPasses"]!.AsArray()
            .Add(new JsonObject { ["Id"] = 803, ["Code"] = "RR", ["StartMinutes"] = -20, ["CreatedBy"] = 4 }));
        using var phone = new Harness(seed);
        phone.SignIn();
        var screen = phone.Input("tap Hall Passes");
        Assert.DoesNotContain("Close Pass", screen);
        Assert.DoesNotContain("Add Pass", screen);
        Assert.Matches(@"Restroom\s+00:15:[0-5]\d", Later(phone));
        Assert.Equal(("#D2042D", Colors.White, true), (Model().BackgroundColor.ToArgbHex(), Model().TextColor, Model().IsExpired));
        File.Delete(seed);
    }
}
