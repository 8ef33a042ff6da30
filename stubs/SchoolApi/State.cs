// Stand-in for the school web service: the in-memory state, loaded from seed.json in this folder.
// Seed dates are day offsets from today ("Day") and local times of day ("HH:mm"), turned into dates
// when the server starts, so the data stays current.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SchoolApi;

public class Seed
{
    public List<string> ApiKeys = [];
    public List<Country> Countries = [];
    public List<StateItem> States = [];
    public List<Source> Sources = [];
    public List<Profile> UserProfiles = [];
    public JsonObject DefaultConfiguration;
    public List<School> Schools = [];
    public List<Person> Persons = [];
}

public class Country { public string Code, Name; }
public class StateItem { public string Code, Name, CountryCode; }
public class Source { public int Id; public string Name; }
public class Profile { public int Id; public string LastName, FirstName; }
public class IdName { public int Id; public string Name; }
public class ActivityType { public int Id; public string Name, Description; }
public class Contact { public string Name, EmailAddress, PhoneNumber; }

public class School
{
    public string Code, Name, City, State, ImageFileName, PageName, ContactName, ContactEmailAddress, ContactPhoneNumber, MinimumAppVersion;
    public IdName SchoolYear;
    public int AuthenticationMethod, RegistrationLimit = 5;
    public bool IsGoogleSignInEnabled, IsMicrosoftSignInEnabled, IsCleverSignInEnabled, IsClassLinkSignInEnabled, IsStoreEnabled, IsHouseSystemEnabled;
    public JsonObject Configuration;
    public List<News> News = [];
    public Emergency Emergency;
    public List<Period> Periods = [];
    public List<Beacon> Beacons = [];
    public List<Discount> Discounts = [];
    public List<Team> Groups = [], Houses = [];
    public List<ClassItem> Classes = [];
    public List<Behavior> Behaviors = [];
    public List<Activity> Activities = [];
    public List<Event> Events = [];
    public List<InterventionType> InterventionTypes = [];
    public List<Intervention> Interventions = [];
    public SignUpWindow InterventionSignUp = new(), FlexSignUp = new();
    public List<Track> Tracks = [];
    public List<Session> Sessions = [];
    public List<Schedule> Schedules = [];
    public List<Reward> Rewards = [];
    public List<HallPass> HallPasses = [];
    public List<HallPassQr> HallPassQrCodes = [];
    public DateTime ChangeDate;
}

public class News
{
    public int Id, Day; public string Title, Message, ImageFileName, Link, LinkTwo, LinkThree, EmailAddress, PhoneNumber; public bool IsHeadline;
    public DateTime CreatedDate;
}
public class Emergency { public int Id; public string Name, StudentMessage; public bool EnableCheckInStatus, AllowSelfCheckIn, IsDrill; public int Minutes; public DateTime StartDateTime; }
public class Period { public int Id; public string Name; public bool IsDefault; }
public class Beacon { public string Name, Description, Owner, Location; public int Number; }
public class Discount { public int Id, SortOrderNumber; public int? ExpiresDay; public string Name, Description, ImageFileName; }
public class Team { public string Code, Name, ImageFileName, ColorCode; }
public class ClassItem { public int Id; public string Code, Name, Description, Period, SectionNumber, Subject; public IdName Category; }
public class Behavior { public int Id, PointValue, GrayPointValue; public string Code, Name; public BehaviorCategory Category; }
public class BehaviorCategory { public int Id; public string Name, ColorCode; }

public class Activity
{
    public int Id, PointValue, GrayPointValue, SignUpLimitNumber, AdvisorId;
    public string Code, Name, Description, ImageFileName, Link, MeetingLocation, MeetingTimes;
    public ActivityType Type; public Contact Contact;
    public bool AllowSignUp, AllowRating;
}

public class Event
{
    public int Id, Type = 1, Day, PointValue, GuestPointValue, GrayPointValue, GrayGuestPointValue, CheckInType, AttendeeLimit;
    public string Code, Name, Description, ImageFileName, Start, End, Link, LocationText, LocationName, Notes;
    public decimal LocationLatitude, LocationLongitude;
    public Contact Contact;
    public bool AllowUnlimitedCheckIns, RequireTicket, HasPrice, RequireApproval;
}

public class InterventionType { public int Id, PersonSignUpLimit; public string Name, Description, ColorCode; }
public class Intervention
{
    public string Code, Name, Description, ImageFileName, Start, End, Link, LocationText, LocationName, Notes;
    public int TypeId, PointValue, CheckInType, AttendeeLimit;
    public List<int> Days = [];
    public decimal LocationLatitude, LocationLongitude;
    public Contact Contact;
    public bool ManageSignUpByDate, IsSelfSignUpAvailable, AllowSelfSignUpCancel, EnforcePersonSignUpLimit, RequireSignUp;
    public List<string> EligibleGrades = [];
    public bool IsRepeating => Days.Count > 1;
}

/// <summary>Sign-up rules of interventions or flex sessions: how far ahead, the limit, and the weekly windows.</summary>
public class SignUpWindow { public int DaysAhead = 7, LimitType, Limit; public List<SignUpTime> Times = []; }
public class SignUpTime { public int Id, Day; public string Start, End; }

public class Track
{
    public string Code, Name, ColorCode; public int SignUpOption, DailySignUpLimit, CheckInType;
    public bool AllowSelfSignUpCancel, RequireSignUp; public List<int> CheckInExceptions = [];
}
public class SessionLocation { public string Name, Description, TimeZone; public decimal Latitude, Longitude; public int Radius; }
public class SessionDate { public int Day; public int? CapacityLimitNumber; public bool DisableSelfSignUp; public string Notes; }
public class Session
{
    public int Id; public string Code, Name, Description, ImageFileName, Link, LocationText, TrackCode;
    public Contact Contact; public bool RestrictToClassEnrollment; public List<int> ClassIds = [];
    public SessionLocation Location; public List<SessionDate> Dates = [];
}

public class Schedule
{
    public int Id, Type, ItemType, BeaconNumber; public string ItemCode, Code, Start = "00:00", End = "23:59";
    public bool ConfirmLocation; public SessionLocation Location;
}

public class Reward
{
    public string Code, Name, Description, Link, ImageFileName, RedemptionInstructions;
    public int Type, PeriodId, PointValue, PercentageValue, RankNumber, LimitNumber;
    public int? Stock;
    public bool IsRedeemable, IsPointsDeduction, AllowSelfRedemption, AllowSelfRedemptionCancel;
}
public class HallPass { public string Code, Name, Description, ColorCode; public int Duration, DailyLimit, Limit; }
public class HallPassQr { public string Code, Name, HallPassCode; }

public class Person
{
    public int Id, Type; public string SchoolCode, Token, GradeLevel, Number, SecondaryNumber, LastName, FirstName, Passcode, EmailAddress, PhotoFileName, HouseCode;
    public DateTime? Birthdate; public bool HasActivityCard, NoPrivileges;
    public List<string> GroupCodes = []; public List<int> ClassIds = [];
    public List<Badge> Badges = [];
    public List<PointRecord> Points = [];
    public List<Notification> Notifications = [];
    public List<Occurrence> Behaviors = [];
    public List<Invitation> Surveys = [], Polls = [];
    public List<Sale> SaleItems = [];
    public List<HealthCheck> HealthChecks = [];
    public List<Ticket> Tickets = [];
    public List<ActivitySignUp> ActivitySignUps = [];
    public List<InterventionSignUp> InterventionSignUps = [];
    public List<FlexSignUp> FlexSignUps = [];
    public List<Attendance> Attendance = [];
    public List<PersonPass> HallPasses = [];
    public List<Redemption> Redemptions = [];
    public DateTime LastUpdatedDate;
    public List<string> SsoProviders = [];
    /// <summary>Handlers behind the token check take the caller as a Person parameter.</summary>
    public static ValueTask<Person> BindAsync(HttpContext c) => ValueTask.FromResult(c.Items["person"] as Person);
}

public class Badge { public string Name, ImageFileName; public int Type; }
public class PointRecord { public int PeriodId, Points, GrayPoints, Day; public string Kind; }
public class Notification { public int Id, Type, CreatedBy, Day, Minutes; public string Title, Message; public bool Sent; public DateTime CreatedDate; }
public class Occurrence { public int Id, Day, CreatedBy, SourceId; public string Code, Notes; public DateTime Date; }
public class Invitation { public string InvitationToken, Name; public bool IsDelivered, IsCompleted; public int? DeliveredDay, CompletedDay; public int ValidToDay; public DateTime? DeliveredDate, CompletedDate; }
public class Sale { public string Name; public int Quantity, Day; public int? ReceivedDay; public decimal UnitPrice; public List<SaleOption> Options = []; }
public class SaleOption { public string OptionName, OptionChoiceName; public decimal AdditionalPrice; }
public class HealthCheck { public int Day, Status; }
public class Ticket { public int Id, PaymentType, Day; public string EventCode; public int? GuestOfPersonId; public bool IsApproved; public decimal AmountPaid; }
public class ActivitySignUp { public int Id, ActivityId, SourceId, Day; public bool IsParticipant; public DateTime CreatedDate; }
public class InterventionSignUp { public int Id, Type, CreatedBy, Day; public int? SignUpDay; public string Code, Notes; public DateTime? SignUpDate; public DateTime CreatedDate; }
public class FlexSignUp { public int Id, Type, CreatedBy, Day; public string SessionCode, Notes, LockedReason; public bool IsLocked; public DateTime Date, CreatedDate; }
public class Attendance
{
    public int Id, ItemType, Day, Guests, SourceId; public string Code, Arrived, Departed, Notes;
    public DateTime ArrivedLocal; public DateTime? DepartedLocal;
}
public class PersonPass { public int Id, CreatedBy, StartMinutes; public int? ClosedMinutes; public string Code, QrCode; public DateTime StartDate, ExpirationDate; public DateTime? ClosedDate; }
public class Redemption { public int Id, Quantity, PointsRedeemed, Day; public string RewardCode; public bool Received; public DateTime RedemptionDate; }

/// <summary>A pending e-mail sign-in or SSO code; used once.</summary>
public record Pending(string AuthorizationCode, string SchoolCode, string Email, string Challenge, string Otp, string Scheme);
public record TokenGrant(string Token, Person Person, DateTime Created);
public record HubRegistration(string Id, Person Person, string Platform, string Handle);

public class Store
{
    public Seed Data;
    public Dictionary<string, TokenGrant> Tokens = [];
    public Dictionary<string, Pending> Pendings = [];
    public Dictionary<string, HubRegistration> Hubs = [];
    int nextId = 10000;
    public int NextId() => ++nextId;
    public static readonly JsonSerializerOptions Json = new() { IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

    public static DateTime Today => Local(DateTime.Today);
    public static DateTime Local(DateTime d) => DateTime.SpecifyKind(d, DateTimeKind.Unspecified);
    public static DateTime At(int day, string time) => Local(Today.AddDays(day).Add(time == null ? TimeSpan.Zero : TimeSpan.Parse(time)));
    public static DateTime Utc(DateTime local) => DateTime.SpecifyKind(local, DateTimeKind.Local).ToUniversalTime();

    public Store(string path)
    {
        Data = JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), Json);
        var now = DateTime.UtcNow;
        now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
        foreach (var s in Data.Schools)
        {
            s.ChangeDate = now;
            foreach (var n in s.News) n.CreatedDate = now.AddDays(n.Day).AddMinutes(-5);
            if (s.Emergency != null) s.Emergency.StartDateTime = now.AddMinutes(-s.Emergency.Minutes);
        }
        foreach (var p in Data.Persons)
        {
            p.LastUpdatedDate = now;
            if (p.Token != null) Tokens[p.Token] = new(p.Token, p, now.AddDays(-30));
            foreach (var n in p.Notifications) n.CreatedDate = now.AddDays(n.Day).AddMinutes(-n.Minutes);
            foreach (var o in p.Behaviors) o.Date = At(o.Day, "10:00");
            foreach (var a in p.ActivitySignUps) a.CreatedDate = Utc(At(a.Day, "12:00"));
            foreach (var i in p.InterventionSignUps) { i.SignUpDate = i.SignUpDay is int d ? At(d, null) : null; i.CreatedDate = Utc(At(i.Day, "09:00")); }
            foreach (var f in p.FlexSignUps) { f.Date = At(f.Day, null); f.CreatedDate = Utc(At(Math.Min(f.Day, 0) - 1, "09:00")); }
            foreach (var a in p.Attendance) { a.ArrivedLocal = At(a.Day, a.Arrived); a.DepartedLocal = a.Departed == null ? null : At(a.Day, a.Departed); }
            foreach (var h in p.HallPasses)
            {
                h.StartDate = now.AddMinutes(h.StartMinutes);
                h.ExpirationDate = h.StartDate.AddMinutes(PassType(p, h.Code)?.Duration ?? 5);
                h.ClosedDate = h.ClosedMinutes is int c ? now.AddMinutes(c) : null;
            }
            foreach (var i in p.Surveys.Concat(p.Polls)) { i.DeliveredDate = i.DeliveredDay is int d ? now.AddDays(d) : null; i.CompletedDate = i.CompletedDay is int c ? now.AddDays(c) : null; }
            foreach (var r in p.Redemptions) r.RedemptionDate = Utc(At(r.Day, "11:00"));
            nextId = new[] { nextId }.Concat(p.Notifications.Select(x => x.Id)).Concat(p.Attendance.Select(x => x.Id)).Concat(p.HallPasses.Select(x => x.Id))
                .Concat(p.Redemptions.Select(x => x.Id)).Concat(p.ActivitySignUps.Select(x => x.Id)).Concat(p.InterventionSignUps.Select(x => x.Id))
                .Concat(p.FlexSignUps.Select(x => x.Id)).Concat(p.Behaviors.Select(x => x.Id)).Max();
        }
    }

    public School SchoolOf(Person p) => Data.Schools.First(s => s.Code == p.SchoolCode);
    public School FindSchool(string code) => Data.Schools.FirstOrDefault(s => string.Equals(s.Code, code, StringComparison.OrdinalIgnoreCase));
    public IEnumerable<Person> PersonsOf(School s) => Data.Persons.Where(p => p.SchoolCode == s.Code);
    public HallPass PassType(Person p, string code) => SchoolOf(p).HallPasses.FirstOrDefault(h => h.Code == code);
    public Profile ProfileOf(int id) => Data.UserProfiles.FirstOrDefault(u => u.Id == id);
    public Source SourceOf(int id) => Data.Sources.FirstOrDefault(u => u.Id == id) ?? new Source { Id = id, Name = "Unknown" };
}
