/*
 * Tests the app's plumbing without the UI. A scripted IClient stands in for HTTP, so the retry
 * loop in ApiService and the status mapping in the services can be counted call by call. A raw
 * HttpListener records what the real Client and AuthClient put on the wire. The remaining tests
 * call single pieces directly: the distance check for check-ins, the converter that chunks a list
 * into rows, and the SQLite-backed DataStore.
 */
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using MellaLio.Device;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Api = MellaLio.Mobile.Models.Api;

namespace MellaLio.Mobile.Tests;

/// <summary>
/// The app's plumbing: ApiService over IClient (retries, statuses), the headers Client and
/// AuthClient send, the location radius check, list grouping and the local SQLite store.
/// </summary>
[Collection("Device")]
public class InfraTests
{
    /// <summary>An IClient that answers each call with the next of the given answers.</summary>
    private class ScriptedClient(params Func<HttpResponseMessage>[] answers) : IClient
    {
        /// <summary>
        /// Number of calls made so far, which is also the index of the next answer. A call beyond
        /// the scripted answers throws IndexOutOfRangeException.
        /// </summary>
        public int Calls;
        /// <summary>
        /// Calls is incremented before the answer factory runs, so a throwing answer still counts.
        /// Such an answer throws straight out of the call, because Task.FromResult is never
        /// reached.
        /// </summary>
        private Task<HttpResponseMessage> Next() => Task.FromResult(answers[Calls++]());
        public Task<HttpResponseMessage> GetAsync(Uri uri) => Next();
        public Task<HttpResponseMessage> TokenGetAsync(Uri uri) => Next();
        public Task<HttpResponseMessage> PostAsync<T>(string schoolCode, Uri uri, T value) => Next();
        public Task<HttpResponseMessage> TokenPostAsync<T>(Uri uri, T value) => Next();
        public Task<HttpResponseMessage> TokenPutAsync<T>(Uri uri, T value) => Next();
        public Task<HttpResponseMessage> TokenDeleteAsync(Uri uri) => Next();
    }

    /// <summary>
    /// Wraps a status and a string body in a response; the body defaults to empty.
    /// </summary>
    private static HttpResponseMessage Answer(HttpStatusCode status, string body = "") => new(status) { Content = new StringContent(body) };

    [Fact]
    public async Task ApiService_RetriesThrownCallsOnly_AndServicesMapTheStatus()
    {
        // The first call throws and the second answers OK. With 2 retries, the item arrives after
        // 2 calls.
        var flaky = new ScriptedClient(() => throw new HttpRequestException("down"), () => Answer(HttpStatusCode.OK, """{"code":"US"}"""));
        var item = await new ApiService(flaky, new NetworkService()).TokenGetAndRetryItemAsync<Api.Country>(new Uri("/countries/US"), 2);
        Assert.Equal(("US", 2), (item.Item.Code, flaky.Calls));

        var down = new ScriptedClient(() => throw new HttpRequestException("down"), () => throw new HttpRequestException("still down"));
        // Both calls throw. With 1 retry the service tries twice and then lets the
        // HttpRequestException out to the caller.
        await Assert.ThrowsAsync<HttpRequestException>(() => new ApiService(down, new NetworkService()).TokenGetAndRetryItemAsync<Api.Country>(new Uri("/countries/US"), 1));
        Assert.Equal(2, down.Calls);

        // Uses the app's own AutoMapper setup from its bootstrapper, so mapping matches the app's.
        var mapper = new Bootstrapper().Automapper().CreateMapper();
        // 200 with a list gives Success with one country; 410 Gone gives AppUpdateRequired; 500
        // gives Error. Both failing statuses return no items. Each case makes exactly one call, so
        // a status answer is not retried the way a thrown call is.
        foreach (var (answer, expected, count) in new[]
                 {
                     (Answer(HttpStatusCode.OK, """[{"code":"US","name":"United States"}]"""), RemoteDataResultTypes.Success, 1),
                     (Answer(HttpStatusCode.Gone), RemoteDataResultTypes.AppUpdateRequired, 0),
                     (Answer(HttpStatusCode.InternalServerError), RemoteDataResultTypes.Error, 0),
                 })
        {
            var client = new ScriptedClient(() => answer);
            var registration = new RegistrationService(mapper, null, null, new ApiService(client, new NetworkService()), null);
            var result = await registration.GetRemoteCountries();
            Assert.Equal((expected, count, 1), (result.Response, result.Items.Count, client.Calls));
        }
    }

    [Fact]
    public async Task Clients_SendTheKeysAndTokenTheServerExpects_AndJsonBodies()
    {
        var port = FreePort();
        var api = $"http://127.0.0.1:{port}/";
        // Keyed by path, so only the last request to each path is kept. The lock guards the
        // dictionary between the listener loop and the asserting test.
        var sent = new Dictionary<string, (string Method, string ContentType, System.Collections.Specialized.NameValueCollection Headers, string Body)>();
        using var listener = new HttpListener();
        listener.Prefixes.Add(api);
        listener.Start();
        // Answers every request with an empty JSON array, so callers get a valid body.
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var request = context.Request;
                lock (sent) sent[request.Url.AbsolutePath] = (request.HttpMethod, request.ContentType, new(request.Headers), new StreamReader(request.InputStream).ReadToEnd());
                context.Response.Close("[]"u8.ToArray(), false);
            }
        });

        // The app as the phone starts it, its server addresses pointed at the listener.
        _ = new Phone(api, Directory.CreateTempSubdirectory().FullName);
        // The school code and token set here are what the token client should put in its headers.
        Settings.SchoolCode = "S1";
        Settings.AccessToken = "T1";
        await ServiceHelper.Resolve<IClient>().GetAsync(new Uri("/plain"));
        await ServiceHelper.Resolve<IClient>().TokenPostAsync(new Uri("/token"), new Api.Country { Code = "US" });
        // AuthClient takes the school code per call, so "S2" rather than the stored "S1" should
        // reach the server.
        await ServiceHelper.Resolve<IAuthClient>().PostAsync("S2", new Uri("/auth"), new Api.Country { Code = "CA" });

        lock (sent)
        {
            var (plain, token, auth) = (sent["/plain"].Headers, sent["/token"], sent["/auth"].Headers);
            // The plain client sends only the API key, with no school key and no token.
            Assert.Equal((Settings.ApiKey, null, null), (plain["X-Api-Key"], plain["X-School-Key"], plain["Token"]));
            // The token client sends the school key and token, but no API key.
            Assert.Equal((null, "S1", "T1", "POST"), (token.Headers["X-Api-Key"], token.Headers["X-School-Key"], token.Headers["Token"], token.Method));
            Assert.StartsWith("application/json", token.ContentType);
            Assert.Equal("US", Newtonsoft.Json.JsonConvert.DeserializeObject<Api.Country>(token.Body).Code);
            // The auth client sends the authorization code as its API key, together with the
            // school code passed to the call.
            Assert.Equal((Settings.ApiAuthorizationCode, "S2"), (auth["X-Api-Key"], auth["X-School-Key"]));
        }
        listener.Stop();
    }

    /// <summary>
    /// Binding to port 0 lets the OS pick a free port, which is read back and then released for the
    /// HttpListener to use.
    /// </summary>
    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    [Fact]
    public void AtLocation_AcceptsPositionsWithinTheRadius()
    {
        var checkIn = new CheckInService(null, null, null);
        // About 50 m and about 150 m north of the target.
        Assert.True(checkIn.AtLocation(new Location(40.71325, -74.0060), 40.7128m, -74.0060m, 100));
        Assert.False(checkIn.AtLocation(new Location(40.71415, -74.0060), 40.7128m, -74.0060m, 100));
    }

    [Fact]
    public void ListToGroupsConverter_SplitsIntoRowsWithAShortLastRow()
    {
        // The parameter "3" is the row size as a string, so 7 items give rows of 3, 3 and 1.
        var rows = (IEnumerable<object>)new ListToGroupsConverter().Convert(Enumerable.Range(1, 7).ToList(), null, "3", null);

        Assert.Equal(new[] { new[] { 1, 2, 3 }, [4, 5, 6], [7] }, rows.Cast<IEnumerable<object>>().Select(r => r.Cast<int>().ToArray()));
    }

    [Fact]
    public async Task DataStore_KeepsOnePersonPerSchool_CountsWeakRegistrations_AndClearsTables()
    {
        var store = new DataStore(Path.Combine(Directory.CreateTempSubdirectory().FullName, AppConstants.DatabaseFilename));

        await store.SavePerson(new Person { SchoolCode = "S1", FirstName = "Ana" });
        // A second person for the same school replaces the first rather than being added beside
        // it.
        await store.SavePerson(new Person { SchoolCode = "S1", FirstName = "Ann" });
        Assert.Equal("Ann", (await store.GetPerson("S1")).FirstName);
        Assert.Single(await store.GetPersons());

        var day = new DateTime(2026, 12, 14);
        // Of these three, only the ID-and-last-name registration on the given day counts as weak.
        // The e-mail one and the one from the day before are excluded, giving 1.
        await store.AddRegistration(new Registration { SchoolCode = "S1", RegistrationDate = day, AuthenticationMethod = AuthenticationMethods.EmailAuthentication });
        await store.AddRegistration(new Registration { SchoolCode = "S1", RegistrationDate = day, AuthenticationMethod = AuthenticationMethods.IdLastName });
        await store.AddRegistration(new Registration { SchoolCode = "S1", RegistrationDate = day.AddDays(-1), AuthenticationMethod = AuthenticationMethods.IdLastName });
        Assert.Equal(1, await store.WeakAuthenticationRegistrationCount("S1", day));

        // ClearTable empties the whole Person table.
        await store.ClearTable<Person>();
        Assert.Empty(await store.GetPersons());
    }
}
