/*
 * Reads camelCase JSON with numeric enums through Newtonsoft into the API models, then maps them
 * with the AutoMapper configuration built by the app's Bootstrapper, checking that nested members
 * land in the views' flat fields. ServerAnswers stands in for IClient, answering by request path
 * and recording the last body posted or put. The last test runs PersonService over ApiService and
 * this fake client, so it covers request paths, response reading and mapping together.
 */
using System.Net;
using AutoMapper;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Services;
using Newtonsoft.Json;
using Api = MellaLio.Mobile.Models.Api;

namespace MellaLio.Mobile.Tests;

/// <summary>
/// Server answers (camelCase, enums as numbers, as the SchoolApi sends them) read with Newtonsoft as
/// the services do, then mapped by the app's own Bootstrapper to the views the pages bind.
/// </summary>
public class MappingTests
{
    /// <summary>
    /// Built once from the app's own mapping configuration, so the tests follow any change to it.
    /// </summary>
    private static readonly IMapper Mapper = new Bootstrapper().Automapper().CreateMapper();

    /// <summary>
    /// Deserializes into the API type, then maps to the view type, as the services do.
    /// </summary>
    private static TView Map<TApi, TView>(string json) => Mapper.Map<TView>(JsonConvert.DeserializeObject<TApi>(json));

    [Fact]
    public void EventsInterventionsAndPoints_MapNestedMembersToTheViewsFlatFields()
    {
        var ev = Map<Api.Event, EventView>("""{"code":"E1","type":1,"name":"Game","date":"2026-12-14T00:00:00","contact":{"name":"Coach","phoneNumber":"555"},"pointValue":5}""");
        // The numeric type 1 reads as EventTypes.OneTime, and the nested contact keeps its name.
        Assert.Equal(("Game", EventTypes.OneTime, 5, "Coach"), (ev.Name, ev.Type, ev.PointValue, ev.Contact.Name));

        var summary = Map<Api.EventAttendeeSummary, EventAttendeeSummaryView>("""{"event":{"code":"E1","name":"Game","schoolYear":{"id":3,"name":"2026-27"}},"numberOfCheckIns":2}""");
        // Nested event and school year members flatten into prefixed fields such as
        // EventSchoolYearName.
        Assert.Equal(("E1", "Game", "2026-27", 2), (summary.EventCode, summary.EventName, summary.EventSchoolYearName, summary.NumberOfCheckIns));

        var intervention = Map<Api.Intervention, InterventionView>("""{"code":"I1","name":"Tutoring","type":{"id":2,"name":"Math","colorCode":"#336699"},"signUp":{"id":7,"type":1}}""");
        Assert.Equal(("#336699", 7, InterventionSignUpTypes.SelfSignUp), (intervention.Type.ColorCode, intervention.SignUp.Id, intervention.SignUp.Type));

        var day = Map<Api.InterventionPersonSignUpDate, InterventionPersonSignUpDateView>(
            """{"date":"2026-12-15T00:00:00","signUps":[{"id":4,"type":0,"intervention":{"code":"I1","name":"Tutoring","type":{"id":2,"colorCode":"#336699"}},"createdUserProfile":{"id":9,"firstName":"Ana","lastName":"Cruz"}}]}""");
        var signUp = Assert.Single(day.SignUps);
        // The creator's name is formatted as first initial, a period, a space and the last name.
        Assert.Equal(("I1", "Tutoring", "#336699", "A. Cruz"), (signUp.InterventionCode, signUp.InterventionName, signUp.InterventionTypeColorCode, signUp.CreatedUserProfileFirstInitialLastName));

        var house = Map<Api.HouseSummary, GroupDisplayView>("""{"code":"H1","houseName":"Red","points":40}""");
        Assert.Equal(("Red", 40), (house.Name, house.Points));

        var points = Map<Api.PersonPeriodPointSummary, PersonPeriodPointSummaryView>("""{"period":{"name":"Fall"},"totalPoints":120,"pointsRedeemed":30}""");
        // PointsRemaining is total minus redeemed: 120 - 30 = 90.
        Assert.Equal(("Fall", 90), (points.PeriodName, points.PointsRemaining));

        var advisor = Map<Api.PersonItem, PersonView>("""{"id":1,"lastName":"Lee","gradeLevel":{"number":9,"name":"Freshman"}}""");
        Assert.Equal(("Lee", "Freshman"), (advisor.LastName, advisor.GradeLevelName));
    }

    [Fact]
    public void FlexSessionsAndHallPasses_MapDeeplyNestedMembersToTheViewsFlatFields()
    {
        const string session = """{"id":3,"code":"S1","name":"Robotics","track":{"code":"T1","name":"STEM","colorCode":"#ff8800","signUpOption":1},"location":{"name":"Lab","latitude":40.5,"longitude":-74.2,"radius":50},"selectedDate":{"date":"2026-12-15T00:00:00","capacityLimitNumber":20}}""";

        // The triple-dollar raw string embeds the session JSON inside braces without escaping
        // them.
        var offered = Map<Api.FlexTrackSessionDate, FlexTrackSessionDateView>($$$"""{"date":"2026-12-15T00:00:00","capacityLimitNumber":20,"session":{{{session}}}}""");
        // A track signUpOption of 1 reads as AllDates, and the location latitude arrives as a
        // decimal.
        Assert.Equal(("S1", "Robotics", "#ff8800", Models.Enums.SignUpOptions.AllDates, "Lab", 40.5m, 20), (offered.SessionCode, offered.SessionName, offered.SessionTrackColorCode,
            offered.SessionTrackSignUpOption, offered.SessionLocationName, offered.SessionLocationLatitude, offered.SessionSelectedDateCapacityLimitNumber));

        var date = Map<Api.FlexSessionPersonSignUpDate, FlexSessionPersonSignUpDateView>(
            $$$"""{"date":"2026-12-15T00:00:00","numberOfSignUps":4,"signUp":{"id":11,"type":0,"createdUserProfile":{"firstName":"Ana","lastName":"Cruz"}},"session":{{{session}}}}""");
        // IsSignedUp is true when the answer includes a sign-up.
        Assert.Equal(("Robotics", 11, true, "A. Cruz"), (date.SessionName, date.SignUpId, date.IsSignedUp, date.SignUpCreatedUserProfileFirstInitialLastName));

        var times = Map<Api.FlexSessionUpcomingSignUpDate, FlexSessionUpcomingSignUpDateView>("""{"dates":["2026-12-15T00:00:00"],"times":[{"id":1,"day":2,"startTime":"2026-12-14T08:00:00","endTime":"2026-12-14T15:00:00"}]}""");
        // Day 2 maps to Tuesday in the app's own DayOfWeek enum, not System.DayOfWeek.
        Assert.Equal(Models.Enums.DayOfWeek.Tuesday, Assert.Single(times.Times).Day);

        var pass = Map<Api.PersonHallPass, PersonHallPassView>(
            """{"id":5,"hallPass":{"code":"RR","name":"Restroom","duration":5},"activeColorCode":"#00aa00","expirationDate":"2026-12-14T10:05:00Z","createdUserProfile":{"id":1,"firstName":"Ana","lastName":"Cruz"},"addResult":0}""");
        Assert.Equal(("RR", "Restroom", 5, 1, "#00aa00"), (pass.HallPassCode, pass.HallPassName, pass.HallPassDuration, pass.CreatedUserProfileId, pass.ActiveColorCode));
        // The expiration is compared in UTC so the test does not depend on the machine's time
        // zone.
        Assert.Equal(new DateTime(2026, 12, 14, 10, 5, 0, DateTimeKind.Utc), pass.ExpirationDate.ToUniversalTime());
    }

    /// <summary>
    /// The server's side of the wire: answers each path with its JSON and keeps the last body sent.
    /// </summary>
    internal class ServerAnswers(Dictionary<string, string> answers) : IClient
    {
        /// <summary>
        /// Holds the body of the latest token post or put so a test can check what was sent.
        /// </summary>
        public object Sent;

        /// <summary>
        /// Answers by the request's absolute path only, ignoring the host and query; unknown paths
        /// get 404 with no body.
        /// </summary>
        private Task<HttpResponseMessage> Answer(Uri uri) => Task.FromResult(answers.TryGetValue(uri.AbsolutePath, out var json)
            ? new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(json) }
            : new HttpResponseMessage(HttpStatusCode.NotFound));

        public Task<HttpResponseMessage> GetAsync(Uri uri) => Answer(uri);
        public Task<HttpResponseMessage> TokenGetAsync(Uri uri) => Answer(uri);
        public Task<HttpResponseMessage> PostAsync<T>(string schoolCode, Uri uri, T value) => Answer(uri);
        public Task<HttpResponseMessage> TokenPostAsync<T>(Uri uri, T value) { Sent = value; return Answer(uri); }
        public Task<HttpResponseMessage> TokenPutAsync<T>(Uri uri, T value) { Sent = value; return Answer(uri); }
        public Task<HttpResponseMessage> TokenDeleteAsync(Uri uri) => Answer(uri);
    }

    [Fact]
    public async Task PersonService_ReadsServerAnswers_IntoViewsAndResults()
    {
        var server = new ServerAnswers(new()
        {
            ["/api/v2/flex/signups/20261215"] = """[{"date":"2026-12-15T00:00:00","numberOfSignUps":4,"signUp":{"id":11},"session":{"code":"S1","name":"Robotics"}}]""",
            ["/api/v2/hallpass/add"] = """{"id":6,"hallPass":{"code":"RR","name":"Restroom"},"addResult":2}""",
        });
        // The service gets a null second argument; these calls run without it.
        var service = new PersonService(Mapper, null, new ApiService(server, new NetworkService()));

        // The request path ends with the date in compact year-month-day form, matching the path
        // registered above.
        var dates = await service.GetFlexSessionUpcomingPersonSignUpDate(new DateTime(2026, 12, 15));
        var date = Assert.Single(dates.Items);
        Assert.Equal((RemoteDataResultTypes.Success, "Robotics", 11), (dates.Response, date.SessionName, date.SignUpId));

        // An addResult of 2 in the answer reads back as HasExisting.
        Assert.Equal(AddPersonHallPassResults.HasExisting, await service.AddPersonHallPass("RR"));
        // The hall pass code is sent inside an Api.PersonHallPass body.
        Assert.Equal("RR", Assert.IsType<Api.PersonHallPass>(server.Sent).HallPass.Code);
    }
}
