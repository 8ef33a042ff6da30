// Stand-in for the school web service: the token paths (X-School-Key + Token). Each answer is computed
// from the in-memory state for the person the token names; the wire shapes follow the app's Models/Api
// classes (PascalCase names, enums as numbers, UTC dates with Z, local dates without an offset).
using System.Text.Json.Nodes;
using static SchoolApi.Store;

namespace SchoolApi;

public static class Endpoints
{
    static Store st;
    static DateTime Now => DateTime.UtcNow;
    static DateTime LocalNow => Local(DateTime.Now);
    static IResult Text(string message, int status = 400) => Results.Json(message, statusCode: status);
    static IResult None => Results.Content("null", "application/json");

    public static void Map(RouteGroupBuilder api, Store store)
    {
        st = store;
        MapSchool(api);
        MapPerson(api);
        MapRewards(api);
        MapActivities(api);
        MapCheckIn(api);
        MapInterventions(api);
        MapFlex(api);
        MapHallPass(api);
    }

    // ---------- shared shapes ----------
    static School Sch(Person p) => st.SchoolOf(p);
    static object Prof(int id) => st.ProfileOf(id) is Profile u ? new { u.Id, u.LastName, u.FirstName } : null;
    static object Year(School s) => new { s.SchoolYear.Id, s.SchoolYear.Name };
    static object PersonItem(Person p) => p == null ? null : new { p.Id, p.Type, GradeLevel = new { Name = p.GradeLevel }, p.Number, p.SecondaryNumber, p.LastName, p.FirstName, p.PhotoFileName };
    static object Src(int id) { var s = st.SourceOf(id); return new { s.Id, s.Name }; }
    static DateTime? TimeOn(DateTime date, string time) => time == null ? null : Local(date.Date.Add(TimeSpan.Parse(time)));

    static JsonObject Config(School s)
    {
        var c = (JsonObject)st.Data.DefaultConfiguration.DeepClone();
        foreach (var kv in s.Configuration ?? []) c[kv.Key] = kv.Value?.DeepClone();
        c["SchoolYear"] = new JsonObject { ["Id"] = s.SchoolYear.Id, ["Name"] = s.SchoolYear.Name };
        c["ContactName"] ??= s.ContactName;
        c["ContactEmailAddress"] ??= s.ContactEmailAddress;
        c["ContactPhoneNumber"] ??= s.ContactPhoneNumber;
        return c;
    }
    static bool Flag(School s, string name) => Config(s)[name]?.GetValue<bool>() ?? false;

    // ---------- configuration, person, notifications, records ----------
    static void MapSchool(RouteGroupBuilder api)
    {
        api.MapGet("/api/v2/configuration/changedate", (Person p) =>
        {
            var s = Sch(p);
            var dates = s.News.Select(n => n.CreatedDate).Append(s.ChangeDate);
            if (s.Emergency != null) dates = dates.Append(s.Emergency.StartDateTime);
            return Results.Json(dates.Max());
        });

        api.MapGet("/api/v2/configuration/{school}/{version}", (Person p, string school, string version) =>
        {
            var s = Sch(p);
            if (!string.Equals(Api.Dec(school), s.Code, StringComparison.OrdinalIgnoreCase)) return Results.NotFound();
            if (Api.Older(Api.Dec(version), s.MinimumAppVersion)) return Results.StatusCode(410);
            var e = s.Emergency;
            return Results.Json(new
            {
                s.Code, s.Name, s.PageName, s.IsStoreEnabled, s.IsHouseSystemEnabled,
                Emergency = e == null ? null : new { e.Id, Type = new { e.Name, e.EnableCheckInStatus, e.AllowSelfCheckIn }, e.StartDateTime, e.IsDrill, e.StudentMessage },
                Configuration = Config(s),
                News = s.News.OrderByDescending(n => n.CreatedDate).Select(n => new
                {
                    n.Id, n.Title, n.Message, n.ImageFileName, n.Link, n.LinkTwo, n.LinkThree, n.EmailAddress, n.PhoneNumber, n.IsHeadline,
                    n.CreatedDate, UpdatedDate = n.CreatedDate
                })
            });
        });

        api.MapGet("/beacon/{number:int}", (Person p, int number) =>
            Sch(p).Beacons.FirstOrDefault(b => b.Number == number) is Beacon b
                ? Results.Json(new { b.Name, b.Number, b.Description, b.Owner, b.Location })
                : Results.NotFound());

        api.MapGet("/classes", (Person p) => Sch(p).Classes.Where(c => p.ClassIds.Contains(c.Id)).Select(c => new
        {
            c.Id, c.Code, c.Category, c.Name, c.Description, Period = c.Period == null ? null : new { Name = c.Period }, c.SectionNumber, c.Subject
        }));

        // POST /notificationhub/register takes the device handle and answers the registration id as plain text.
        api.MapPost("/notificationhub/register", async (Person p, HttpRequest r) =>
        {
            var handle = Api.Str(await Api.Body(r));
            var id = "hub-" + Guid.NewGuid().ToString("N")[..12];
            st.Hubs[id] = new(id, p, null, handle);
            return Results.Text(id);
        });
        api.MapPut("/notificationhub/{id}", async (Person p, string id, HttpRequest r) =>
        {
            if (!st.Hubs.TryGetValue(Api.Dec(id), out var h) || h.Person != p) return Results.StatusCode(410);
            var b = await Api.Body(r);
            st.Hubs[h.Id] = h with { Platform = Api.Str(b, "Platform"), Handle = Api.Str(b, "Handle") };
            return Results.Ok();
        });
        api.MapDelete("/notificationhub/{id}", (Person p, string id) =>
            st.Hubs.TryGetValue(Api.Dec(id), out var h) && h.Person == p && st.Hubs.Remove(h.Id) ? Results.Ok() : Results.NotFound());
    }

    static void MapPerson(RouteGroupBuilder api)
    {
        api.MapGet("/person/identity", (Person p) => new
        {
            p.Id, p.Type, GradeLevel = new { Name = p.GradeLevel }, p.Number, p.SecondaryNumber, p.LastName, p.FirstName, p.PhotoFileName, p.HasActivityCard,
            Badges = p.Badges.Select((b, i) => new { Id = i + 1, b.Name, b.ImageFileName, b.Type }),
            HasBadges = p.Badges.Count > 0,
            p.LastUpdatedDate
        });

        api.MapGet("/person/discounts", (Person p) => Sch(p).Discounts
            .Select(d => (d, exp: d.ExpiresDay is int x ? (DateTime?)Utc(At(x, "23:59")) : null))
            .Where(x => x.exp == null || x.exp > Now).OrderBy(x => x.d.SortOrderNumber)
            .Select(x => new { x.d.Id, x.d.Name, x.d.Description, x.d.ImageFileName, ExpirationDateTime = x.exp, x.d.SortOrderNumber }));

        // A notification counts as read once a list has delivered it.
        object Note(Notification n) { n.Sent = true; return new { n.Id, n.Type, n.Title, n.Message, CreatedUserProfile = Prof(n.CreatedBy), n.CreatedDate }; }
        api.MapGet("/personnotification", (Person p) => p.Notifications.OrderByDescending(n => n.CreatedDate).Select(Note).ToList());
        api.MapGet("/personnotification/{ticks:long}", (Person p, long ticks) =>
            p.Notifications.Where(n => n.CreatedDate.Ticks > ticks).OrderByDescending(n => n.CreatedDate).Select(Note).ToList());
        api.MapGet("/personnotification/unread", (Person p) => p.Notifications.Count(n => !n.Sent));

        // Points, leaderboards, groups, houses
        api.MapGet("/points/individual", (Person p) =>
        {
            var s = Sch(p); var period = DefaultPeriod(s); var total = Total(p, period.Id); var redeemed = Redeemed(p, period.Id);
            return new { Period = new { period.Id, period.Name, period.IsDefault }, TotalPoints = total, StarRank = Star(p, period.Id), PointsRedeemed = redeemed, PointsRemaining = total - redeemed };
        });
        api.MapGet("/points/period", (Person p) => Sch(p).Periods.Select(period =>
        {
            var r = p.Points.Where(x => x.PeriodId == period.Id).ToList();
            int Sum(Func<PointRecord, bool> f, bool gray) => r.Where(f).Sum(x => gray ? x.GrayPoints : x.Points);
            bool Regular(PointRecord x) => x.Kind != "Guest" && x.Kind != "Manual";
            return new
            {
                Period = new { period.Id, period.Name, period.IsDefault },
                NumberOfPoints = Sum(Regular, false), NumberOfGuestPoints = Sum(x => x.Kind == "Guest", false), NumberOfManualPoints = Sum(x => x.Kind == "Manual", false),
                NumberOfGrayPoints = Sum(Regular, true), NumberOfGrayGuestPoints = Sum(x => x.Kind == "Guest", true), NumberOfGrayManualPoints = Sum(x => x.Kind == "Manual", true),
                NumberOfActivities = r.Count(x => x.Kind == "Activity"), NumberOfEvents = r.Count(x => x.Kind == "Event"),
                PercentileRank = Percentile(p, period.Id), StarRank = Star(p, period.Id), TotalPoints = r.Sum(x => x.Points), TotalGrayPoints = r.Sum(x => x.GrayPoints)
            };
        }));
        api.MapGet("/leaderboard/individual", (Person p) =>
        {
            var s = Sch(p); var period = DefaultPeriod(s).Id;
            return Board(Students(s).Select(x => (Name: $"{x.FirstName} {x.LastName[..1]}.", Image: x.PhotoFileName, Color: s.Houses.FirstOrDefault(h => h.Code == x.HouseCode)?.ColorCode, Points: Total(x, period))));
        });
        api.MapGet("/leaderboard/grade", (Person p) =>
        {
            var s = Sch(p); var period = DefaultPeriod(s).Id;
            return Board(Students(s).GroupBy(x => x.GradeLevel).Select(g => (Name: g.Key, Image: (string)null, Color: (string)null, Points: g.Sum(x => Total(x, period)))));
        });
        api.MapGet("/leaderboard/group", (Person p) => Board(Sch(p).Groups.Select(g => (g.Name, g.ImageFileName, g.ColorCode, TeamPoints(Sch(p), g, false)))));
        api.MapGet("/leaderboard/house", (Person p) => Board(Sch(p).Houses.Select(g => (g.Name, g.ImageFileName, g.ColorCode, TeamPoints(Sch(p), g, true)))));
        api.MapGet("/groups", (Person p) => Sch(p).Groups.Where(g => p.GroupCodes.Contains(g.Code))
            .Select(g => new { g.Code, g.Name, g.ImageFileName, g.ColorCode, Points = TeamPoints(Sch(p), g, false) }));
        api.MapGet("/houses", (Person p) => Sch(p).Houses.Where(g => g.Code == p.HouseCode)
            .Select(g => new { g.Code, HouseName = g.Name, g.ImageFileName, g.ColorCode, Points = TeamPoints(Sch(p), g, true) }));

        // Behaviors
        object Behavior(School s, string code) => s.Behaviors.FirstOrDefault(b => b.Code == code) is Behavior b
            ? new { b.Id, b.Category, b.Code, b.Name, b.PointValue, b.GrayPointValue } : null;
        api.MapGet("/behavior/summary", (Person p) => p.Behaviors.GroupBy(o => o.Code).Select(g => new
        {
            Behavior = Behavior(Sch(p), g.Key), SchoolYear = Year(Sch(p)), NumberOfOccurrences = g.Count()
        }));
        api.MapGet("/behavior/detail/{code}/{yearId:int}", (Person p, string code, int yearId) =>
            p.Behaviors.Where(o => o.Code == Api.Dec(code) && yearId == Sch(p).SchoolYear.Id).OrderByDescending(o => o.Date).Select(o => new
            {
                o.Id, Behavior = Behavior(Sch(p), o.Code), Source = Src(o.SourceId), OccurrenceDate = Utc(o.Date), OccurrenceDateLocal = o.Date, o.Notes,
                CreatedUserProfile = Prof(o.CreatedBy), CreatedDate = Utc(o.Date)
            }));

        // Surveys and polls: a list delivers the invitations it shows.
        IEnumerable<Invitation> Deliver(List<Invitation> list)
        {
            foreach (var i in list.Where(i => !i.IsDelivered)) { i.IsDelivered = true; i.DeliveredDate = Now; }
            return list;
        }
        DateTime? DayUtc(int? d) => d is int x ? Utc(At(x, "08:00")) : null;
        api.MapGet("/surveyinvitations", (Person p) => Deliver(p.Surveys).Select(i => new
        {
            i.InvitationToken, SurveyName = i.Name, i.IsDelivered, i.DeliveredDate, i.IsCompleted, i.CompletedDate, IsValidTo = Utc(At(i.ValidToDay, "23:59"))
        }).ToList());
        api.MapGet("/votinginvitations", (Person p) => Deliver(p.Polls).Select(i => new
        {
            i.InvitationToken, PollName = i.Name, i.IsDelivered, i.DeliveredDate, i.IsCompleted, i.CompletedDate, IsValidTo = Utc(At(i.ValidToDay, "23:59"))
        }).ToList());

        api.MapGet("/itemsales", (Person p) => p.SaleItems.OrderByDescending(x => x.Day).Select(x => new
        {
            Item = new { x.Name }, x.Quantity, x.UnitPrice, ReceivedDate = DayUtc(x.ReceivedDay), CreatedDate = Utc(At(x.Day, "12:00")), x.Options
        }));
        api.MapGet("/healthcheck/status", (Person p) =>
        {
            var h = p.HealthChecks.FirstOrDefault(x => x.Day == 0);
            return new { CurrentDate = Today, IsCompleted = h != null, Status = h?.Status ?? 0 };
        });
    }

    static IEnumerable<object> Board(IEnumerable<(string Name, string Image, string Color, int Points)> rows) =>
        rows.OrderByDescending(r => r.Points).ThenBy(r => r.Name)
            .Select((r, i) => new { DisplayName = r.Name, ImageFileName = r.Image, ColorCode = r.Color, r.Points, SequenceNumber = i + 1 }).ToList();

    // ---------- points ----------
    static Period DefaultPeriod(School s) => s.Periods.FirstOrDefault(x => x.IsDefault) ?? s.Periods.FirstOrDefault() ?? new Period { Id = 1, Name = "Year", IsDefault = true };
    static List<Person> Students(School s) => st.PersonsOf(s).Where(x => x.Type == 0).ToList();
    static int Total(Person p, int period) => p.Points.Where(x => x.PeriodId == period).Sum(x => x.Points);
    static Reward RewardOf(Person p, string code) => Sch(p).Rewards.FirstOrDefault(r => r.Code == code);
    static int PeriodOf(Person p, Reward r) => r.PeriodId != 0 ? r.PeriodId : DefaultPeriod(Sch(p)).Id;
    static int Redeemed(Person p, int period) => p.Redemptions.Where(x => RewardOf(p, x.RewardCode) is Reward r && PeriodOf(p, r) == period).Sum(x => x.PointsRedeemed);
    static int Rank(Person p, int period) => 1 + Students(Sch(p)).Count(o => Total(o, period) > Total(p, period));
    static int Percentile(Person p, int period)
    {
        var all = Students(Sch(p));
        return all.Count == 0 ? 0 : 100 * all.Count(o => Total(o, period) <= Total(p, period)) / all.Count;
    }
    static int Star(Person p, int period) => Total(p, period) == 0 ? 0 : Math.Clamp((Percentile(p, period) + 19) / 20, 1, 5);
    static int TeamPoints(School s, Team t, bool house) =>
        st.PersonsOf(s).Where(x => house ? x.HouseCode == t.Code : x.GroupCodes.Contains(t.Code)).Sum(x => Total(x, DefaultPeriod(s).Id));
    static void Award(Person p, string kind, int points, int gray)
    {
        if (points != 0 || gray != 0) p.Points.Add(new PointRecord { PeriodId = DefaultPeriod(Sch(p)).Id, Kind = kind, Points = points, GrayPoints = gray });
    }

    // ---------- rewards ----------
    static void MapRewards(RouteGroupBuilder api)
    {
        api.MapGet("/rewards/list", (Person p) => Sch(p).Rewards.Select(r => Eligibility(p, r)));

        api.MapPost("/rewards/redeem", async (Person p, HttpRequest req) =>
        {
            var b = await Api.Body(req);
            var r = RewardOf(p, Api.Str(b, "Reward", "Code"));
            if (r == null) return Text("This reward was not found");
            if (!r.IsRedeemable || !r.AllowSelfRedemption) return Text("This reward can't be redeemed from the app. Please contact your school");
            var (quantity, remaining, eligible) = Check(p, r);
            if (!eligible) return Text(r.Type == 0 ? $"Sorry, you need {r.PointValue} points to redeem this reward and you have {remaining}" : "Sorry, you are not eligible for this reward");
            if (r.LimitNumber > 0 && quantity >= r.LimitNumber) return Text("You have reached the limit for this reward");
            if (!InStock(r)) return Text("Sorry, this reward is out of stock");
            var red = new Redemption { Id = st.NextId(), RewardCode = r.Code, Quantity = 1, PointsRedeemed = r.IsPointsDeduction ? r.PointValue : 0, RedemptionDate = Now };
            p.Redemptions.Add(red);
            Api.Notify(st, p, 12, "Reward redeemed", $"You redeemed {r.Name}.");
            return Text($"You redeemed {r.Name}", 200);
        });

        api.MapGet("/rewards/redemptions/list", (Person p) => p.Redemptions.OrderByDescending(x => x.RedemptionDate).Select(x => new
        {
            x.Id, Reward = RewardOf(p, x.RewardCode) is Reward r ? RewardW(p, r) : null, x.Quantity, x.PointsRedeemed, x.RedemptionDate, x.Received
        }));

        api.MapDelete("/rewards/cancel/{id:int}", (Person p, int id) =>
        {
            var x = p.Redemptions.FirstOrDefault(r => r.Id == id);
            if (x == null) return Results.NotFound();
            if (x.Received || RewardOf(p, x.RewardCode)?.AllowSelfRedemptionCancel != true) return Text("This redemption can't be cancelled");
            p.Redemptions.Remove(x);
            return Results.Ok();
        });
    }

    static object RewardW(Person p, Reward r)
    {
        var period = Sch(p).Periods.FirstOrDefault(x => x.Id == PeriodOf(p, r));
        return new
        {
            r.Code, r.Name, r.Description, r.Link, r.ImageFileName, r.Type, Period = period == null ? null : new { period.Id, period.Name, period.IsDefault },
            r.PointValue, r.PercentageValue, r.RankNumber, r.IsRedeemable, r.IsPointsDeduction, r.LimitNumber, r.AllowSelfRedemption, r.AllowSelfRedemptionCancel,
            r.RedemptionInstructions, IsRedemptionAvailable = InStock(r)
        };
    }
    static bool InStock(Reward r) => r.Stock is not int n || n > st.Data.Persons.Sum(x => x.Redemptions.Where(d => d.RewardCode == r.Code).Sum(d => d.Quantity));
    static (int quantity, int remaining, bool eligible) Check(Person p, Reward r)
    {
        var period = PeriodOf(p, r);
        var remaining = Total(p, period) - Redeemed(p, period);
        var quantity = p.Redemptions.Where(x => x.RewardCode == r.Code).Sum(x => x.Quantity);
        var eligible = r.Type switch
        {
            0 => (r.IsPointsDeduction ? remaining : Total(p, period)) >= r.PointValue,
            1 => Total(p, period) > 0 && Rank(p, period) <= Math.Ceiling(Students(Sch(p)).Count * r.PercentageValue / 100.0),
            _ => Total(p, period) > 0 && Rank(p, period) <= r.RankNumber
        };
        return (quantity, remaining, eligible);
    }
    static object Eligibility(Person p, Reward r)
    {
        var (quantity, remaining, eligible) = Check(p, r);
        return new { Reward = RewardW(p, r), QuantityRedeemed = quantity, PeriodPoints = remaining, IsPointsEligible = r.Type == 0 && eligible, IsPercentageEligible = r.Type == 1 && eligible, IsRankEligible = r.Type == 2 && eligible };
    }

    // ---------- activities and events ----------
    static object ActivityW(Person p, Activity a)
    {
        var s = Sch(p);
        var mine = p.ActivitySignUps.FirstOrDefault(x => x.ActivityId == a.Id);
        var advisor = st.ProfileOf(a.AdvisorId);
        return new
        {
            a.Id, a.Code, SchoolYear = Year(s), a.Type, a.Name, a.Description, a.ImageFileName, a.Link, a.Contact,
            Advisor = advisor == null ? null : new { advisor.Id, Type = 1, advisor.LastName, advisor.FirstName }, IsAdvisorActive = advisor != null,
            CoAdvisor = (object)null, IsCoAdvisorActive = false, a.MeetingLocation, a.MeetingTimes, a.PointValue, a.GrayPointValue, a.AllowSignUp, a.SignUpLimitNumber,
            NumberOfSignUps = st.PersonsOf(s).Count(x => x.ActivitySignUps.Any(y => y.ActivityId == a.Id)), a.AllowRating,
            SignUp = mine == null ? null : new { mine.Id, mine.IsParticipant, mine.CreatedDate }
        };
    }
    static object ActivitySignUpW(Person p, ActivitySignUp x) => Sch(p).Activities.FirstOrDefault(a => a.Id == x.ActivityId) is Activity a
        ? new { x.Id, Activity = ActivityW(p, a), Source = Src(x.SourceId), x.IsParticipant, x.CreatedDate } : null;

    static object EventW(School s, Event e) => new
    {
        e.Id, e.Code, e.Type, e.Name, e.Description, e.ImageFileName, Date = At(e.Day, null), StartTime = TimeOn(At(e.Day, null), e.Start), EndTime = TimeOn(At(e.Day, null), e.End),
        e.Link, e.Contact, e.LocationText, e.LocationName, e.LocationLatitude, e.LocationLongitude, e.PointValue, e.GuestPointValue, e.GrayPointValue, e.GrayGuestPointValue,
        e.Notes, SchoolYear = Year(s)
    };

    static void MapActivities(RouteGroupBuilder api)
    {
        api.MapGet("/activities/school", (Person p) => Sch(p).Activities.Select(a => ActivityW(p, a)).ToList());
        api.MapGet("/activities/person", (Person p) => Sch(p).Activities.Where(a => p.ActivitySignUps.Any(x => x.ActivityId == a.Id)).Select(a => ActivityW(p, a)).ToList());
        api.MapGet("/activities/person/signups", (Person p) => p.ActivitySignUps.OrderByDescending(x => x.CreatedDate).Select(x => ActivitySignUpW(p, x)).ToList());
        api.MapGet("/activities/{code}/person/signup", (Person p, string code) =>
            Sch(p).Activities.FirstOrDefault(a => a.Code == Api.Dec(code)) is Activity a && p.ActivitySignUps.FirstOrDefault(x => x.ActivityId == a.Id) is ActivitySignUp x
                ? Results.Json(ActivitySignUpW(p, x)) : Results.NotFound());
        api.MapPost("/activities/person/signups/add", async (Person p, HttpRequest req) =>
        {
            var b = await Api.Body(req);
            var a = Sch(p).Activities.FirstOrDefault(x => x.Id == Api.Int(b, "Activity", "Id"));
            if (a == null) return Text("This activity was not found");
            if (p.ActivitySignUps.Any(x => x.ActivityId == a.Id)) return Text($"You are already signed up for {a.Name}");
            if (!a.AllowSignUp) return Text($"Sign up is closed for {a.Name}");
            var count = st.PersonsOf(Sch(p)).Count(x => x.ActivitySignUps.Any(y => y.ActivityId == a.Id));
            if (a.SignUpLimitNumber > 0 && count >= a.SignUpLimitNumber) return Text($"Sorry, {a.Name} is full");
            p.ActivitySignUps.Add(new ActivitySignUp { Id = st.NextId(), ActivityId = a.Id, SourceId = Api.Int(b, "Source", "Id") ?? 0, CreatedDate = Now });
            return Text($"You are signed up for {a.Name}", 200);
        });
        api.MapDelete("/activities/person/signups/cancel/{id:int}", (Person p, int id) =>
        {
            var x = p.ActivitySignUps.FirstOrDefault(y => y.Id == id);
            if (x == null) return Results.NotFound();
            if (x.IsParticipant) return Text("You are a participant in this activity");
            p.ActivitySignUps.Remove(x);
            return Results.Ok();
        });

        api.MapGet("/events/today", (Person p) => Sch(p).Events.Where(e => e.Day == 0).OrderBy(e => e.Start).Select(e => EventW(Sch(p), e)).ToList());
        api.MapGet("/events/upcoming", (Person p) => Sch(p).Events.Where(e => e.Day > 0).OrderBy(e => e.Day).ThenBy(e => e.Start).Select(e => EventW(Sch(p), e)).ToList());
        api.MapGet("/events/person/attendance", (Person p) => p.Attendance.Where(a => a.ItemType == 0).GroupBy(a => a.Code)
            .Select(g => (e: Sch(p).Events.FirstOrDefault(e => e.Code == g.Key), g)).Where(x => x.e != null).OrderByDescending(x => x.e.Day)
            .Select(x => new { Event = EventW(Sch(p), x.e), NumberOfCheckIns = x.g.Count(), NumberOfGuests = x.g.Sum(a => a.Guests) }).ToList());
        api.MapGet("/events/{code}/person/attendance", (Person p, string code) =>
            p.Attendance.Where(a => a.ItemType == 0 && a.Code == Api.Dec(code)).OrderByDescending(a => a.ArrivedLocal).Select(a => new
            {
                a.Id, Event = new { a.Code, Sch(p).Events.FirstOrDefault(e => e.Code == a.Code)?.Name }, ArrivedDateLocal = a.ArrivedLocal, DepartedDateLocal = a.DepartedLocal
            }).ToList());
        api.MapGet("/events/tickets", (Person p) => p.Tickets.Select(t => (t, e: Sch(p).Events.FirstOrDefault(e => e.Code == t.EventCode))).Where(x => x.e != null).Select(x => new
        {
            x.t.Id, Event = EventW(Sch(p), x.e), Sale = new { x.e.HasPrice, x.e.RequireApproval }, Person = PersonItem(p),
            GuestOfPerson = x.t.GuestOfPersonId is int g ? PersonItem(st.Data.Persons.FirstOrDefault(o => o.Id == g)) : null,
            x.t.IsApproved, x.t.AmountPaid, x.t.PaymentType, CreatedDate = Utc(At(x.t.Day, "12:00")), Options = Array.Empty<object>()
        }).ToList());
    }

    // ---------- check-in ----------
    static IEnumerable<DateTime> Occurrences(Intervention i) => i.Days.Select(d => At(d, null)).OrderBy(d => d);
    static bool OccursToday(School s, Schedule sc) => sc.ItemType switch
    {
        0 => s.Events.Any(e => e.Code == sc.ItemCode && e.Day == 0),
        2 => s.Interventions.Any(i => i.Code == sc.ItemCode && i.Days.Contains(0)),
        _ => s.Sessions.Any(x => x.Code == sc.ItemCode && x.Dates.Any(d => d.Day == 0))
    };
    static bool Active(School s, Schedule sc)
    {
        var t = DateTime.Now.TimeOfDay;
        return OccursToday(s, sc) && t >= TimeSpan.Parse(sc.Start) && t <= TimeSpan.Parse(sc.End);
    }
    static object CheckInItemW(School s, Schedule sc)
    {
        string code = sc.ItemCode, name = null, description = null; int points = 0, gray = 0, type = 0; bool unlimited = false;
        if (sc.ItemType == 0 && s.Events.FirstOrDefault(e => e.Code == code) is Event e) (name, description, points, gray, type, unlimited) = (e.Name, e.Description, e.PointValue, e.GrayPointValue, e.CheckInType, e.AllowUnlimitedCheckIns);
        if (sc.ItemType == 2 && s.Interventions.FirstOrDefault(i => i.Code == code) is Intervention i) (name, description, points, type) = (i.Name, i.Description, i.PointValue, i.CheckInType);
        if (sc.ItemType == 1 && s.Sessions.FirstOrDefault(x => x.Code == code) is Session x) (name, description, type) = (x.Name, x.Description, TrackOf(s, x).CheckInType);
        return new
        {
            Type = sc.ItemType, Code = code, Name = name, Description = description, PointValue = points, GrayPointValue = gray, CheckInType = type, AllowUnlimitedCheckIns = unlimited,
            sc.ConfirmLocation, LocationLatitude = sc.Location?.Latitude ?? 0, LocationLongitude = sc.Location?.Longitude ?? 0, LocationRadius = sc.Location?.Radius ?? 0
        };
    }
    static IResult Lookup(Person p, Func<Schedule, bool> match) =>
        Sch(p).Schedules.FirstOrDefault(sc => match(sc) && Active(Sch(p), sc)) is Schedule sc ? Results.Json(CheckInItemW(Sch(p), sc)) : Results.NotFound();

    static void MapCheckIn(RouteGroupBuilder api)
    {
        api.MapGet("/api/v2/checkin/beacon/{number:int}", (Person p, int number) => Lookup(p, sc => sc.Type == 3 && sc.BeaconNumber == number));
        api.MapGet("/api/v2/checkin/checkincode/{**code}", (Person p, string code) => Lookup(p, sc => sc.Type == 1 && string.Equals(sc.Code, Api.Dec(code)?.Trim(), StringComparison.OrdinalIgnoreCase)));
        api.MapGet("/api/v2/checkin/qrcode/{**code}", (Person p, string code) => Lookup(p, sc => sc.Type == 4 && sc.Code == Api.Dec(code)));
        api.MapGet("/api/v2/checkin/geolocation", (Person p) => Sch(p).Schedules.Where(sc => sc.Type == 2 && Active(Sch(p), sc)).Select(sc => CheckInItemW(Sch(p), sc)).ToList());

        api.MapPost("/api/v2/checkin/event/checkin", async (Person p, HttpRequest r) => CheckIn(p, 0, await Api.Body(r), "Event"));
        api.MapPost("/api/v2/checkin/intervention/checkin", async (Person p, HttpRequest r) => CheckIn(p, 2, await Api.Body(r), "Intervention"));
        api.MapPost("/api/v2/checkin/session/checkin", async (Person p, HttpRequest r) => CheckIn(p, 1, await Api.Body(r), "Session"));
        api.MapPut("/api/v2/checkin/event/checkout", async (Person p, HttpRequest r) => CheckOut(p, 0, await Api.Body(r)));
        api.MapPut("/api/v2/checkin/intervention/checkout", async (Person p, HttpRequest r) => CheckOut(p, 2, await Api.Body(r)));
        api.MapPut("/api/v2/checkin/session/checkout", async (Person p, HttpRequest r) => CheckOut(p, 1, await Api.Body(r)));
    }

    /// <summary>Creates an attendance record (CheckInResults 3) or answers why not, by the item's rules.</summary>
    static IResult CheckIn(Person p, int itemType, JsonNode b, string member)
    {
        var s = Sch(p);
        var code = Api.Str(b, member, "Code");
        var arrived = Api.Date(b, "ArrivedDateLocal") is DateTime d ? Local(d) : LocalNow;
        IResult Answer(int result, Attendance a = null) => Results.Json(new
        {
            Id = a?.Id ?? 0, Result = result, ArrivedDate = Utc(a?.ArrivedLocal ?? arrived), ArrivedDateLocal = a?.ArrivedLocal ?? arrived,
            DepartedDate = a?.DepartedLocal is DateTime x ? Utc(x) : (DateTime?)null, DepartedDateLocal = a?.DepartedLocal
        });
        var today = p.Attendance.Where(a => a.ItemType == itemType && a.Code == code && a.ArrivedLocal.Date == Today).OrderBy(a => a.ArrivedLocal).ToList();
        int checkInType, limit; bool unlimited = false; int points = 0, gray = 0; string kind;
        var attendees = st.PersonsOf(s).Count(o => o != p && o.Attendance.Any(a => a.ItemType == itemType && a.Code == code && a.ArrivedLocal.Date == Today));
        if (itemType == 0)
        {
            var e = s.Events.FirstOrDefault(x => x.Code == code && x.Day == 0);
            if (e == null) return Answer(16);
            if (p.NoPrivileges) return Answer(11);
            if (e.RequireTicket && !p.Tickets.Any(t => t.EventCode == code && t.GuestOfPersonId == null)) return Answer(2);
            (checkInType, limit, unlimited, points, gray, kind) = (e.CheckInType, e.AttendeeLimit, e.AllowUnlimitedCheckIns, e.PointValue, e.GrayPointValue, "Event");
        }
        else if (itemType == 2)
        {
            var i = s.Interventions.FirstOrDefault(x => x.Code == code && x.Days.Contains(0));
            if (i == null) return Answer(16);
            if (i.EligibleGrades.Count > 0 && !i.EligibleGrades.Contains(p.GradeLevel)) return Answer(17);
            if (i.RequireSignUp && !p.InterventionSignUps.Any(x => x.Code == code && (x.SignUpDate == null || x.SignUpDate == Today))) return Answer(1);
            (checkInType, limit, points, kind) = (i.CheckInType, i.AttendeeLimit, i.PointValue, "Intervention");
        }
        else
        {
            var x = s.Sessions.FirstOrDefault(y => y.Code == code);
            var date = x?.Dates.FirstOrDefault(y => y.Day == 0);
            if (date == null) return Answer(16);
            var track = TrackOf(s, x);
            bool Ignore(int option) => track.CheckInExceptions.Contains(option);
            var mine = p.FlexSignUps.Where(y => y.Date == Today).ToList();
            var signedUp = mine.Any(y => y.SessionCode == code);
            if (!signedUp && mine.Count > 0 && !Ignore(0)) return Answer(12);
            if (!signedUp && track.RequireSignUp && !Ignore(1)) return Answer(1);
            if (x.RestrictToClassEnrollment && !x.ClassIds.Intersect(p.ClassIds).Any() && !Ignore(2)) return Answer(17);
            (checkInType, limit, kind) = (track.CheckInType, Ignore(3) ? 0 : date.CapacityLimitNumber ?? 0, "Flex");
        }
        var last = today.LastOrDefault();
        if (last != null && checkInType == 1 && last.DepartedLocal == null) return Answer(5, last);
        if (last != null && !unlimited) return checkInType == 1 ? Answer(6, last) : Answer(5, last);
        if (last == null && limit > 0 && attendees >= limit) return Answer(15);
        var record = new Attendance { Id = st.NextId(), ItemType = itemType, Code = code, ArrivedLocal = arrived, SourceId = Api.Int(b, "Source", "Id") ?? 0 };
        p.Attendance.Add(record);
        Award(p, kind, points, gray);
        return Answer(3, record);
    }

    static IResult CheckOut(Person p, int itemType, JsonNode b)
    {
        var a = p.Attendance.FirstOrDefault(x => x.Id == Api.Int(b, "Id") && x.ItemType == itemType);
        if (a == null || a.DepartedLocal != null) return Results.NotFound();
        a.DepartedLocal = Api.Date(b, "DepartedDateLocal") is DateTime d ? Local(d) : LocalNow;
        return Results.Ok();
    }

    // ---------- interventions ----------
    static object ITypeW(School s, int id) => s.InterventionTypes.FirstOrDefault(t => t.Id == id) is InterventionType t
        ? new { t.Id, t.Name, t.Description, t.ColorCode, t.PersonSignUpLimit } : null;
    static InterventionSignUp ISignUp(Person p, Intervention i, DateTime? date) =>
        p.InterventionSignUps.FirstOrDefault(x => x.Code == i.Code && (x.SignUpDate == null || date == null || x.SignUpDate == date));
    static object InterventionW(Person p, Intervention i, DateTime date, bool withSignUp = true)
    {
        var su = withSignUp ? ISignUp(p, i, date) : null;
        return new
        {
            i.Code, Type = ITypeW(Sch(p), i.TypeId), i.Name, i.Description, i.ImageFileName, i.IsRepeating, StartDate = date, StartTime = TimeOn(date, i.Start), EndTime = TimeOn(date, i.End),
            i.Link, i.Contact, i.LocationText, i.LocationName, i.LocationLatitude, i.LocationLongitude, i.PointValue, i.ManageSignUpByDate, i.IsSelfSignUpAvailable,
            i.AllowSelfSignUpCancel, i.EnforcePersonSignUpLimit, i.Notes,
            SignUp = su == null ? null : new { su.Id, su.Type, CreatedUserProfile = Prof(su.CreatedBy), su.CreatedDate }
        };
    }
    static bool WindowOpen(SignUpWindow w)
    {
        var now = DateTime.Now;
        return w.Times.Any(t => t.Day == (int)now.DayOfWeek && now.TimeOfDay >= TimeSpan.Parse(t.Start) && now.TimeOfDay <= TimeSpan.Parse(t.End));
    }
    static bool InWindow(SignUpWindow w, DateTime date) => date >= Today && date <= Today.AddDays(w.DaysAhead);
    static (int? limit, bool over) ILimit(Person p, Intervention i, DateTime? date, InterventionSignUp except = null)
    {
        var s = Sch(p); var w = s.InterventionSignUp;
        int? limit = w.LimitType switch { 1 => w.Limit, 2 => s.InterventionTypes.FirstOrDefault(t => t.Id == i.TypeId)?.PersonSignUpLimit, _ => null };
        var count = p.InterventionSignUps.Where(x => x != except && x.Type == 1 && x.SignUpDate == date)
            .Select(x => s.Interventions.FirstOrDefault(y => y.Code == x.Code))
            .Count(y => y != null && y.EnforcePersonSignUpLimit && (w.LimitType != 2 || y.TypeId == i.TypeId));
        return (limit, limit is int l && count >= l);
    }
    static object ISignUpRow(Person p, Intervention i, DateTime? date, InterventionSignUp su)
    {
        var s = Sch(p);
        var (limit, over) = ILimit(p, i, date, su);
        var capacityLeft = i.AttendeeLimit == 0 || st.PersonsOf(s).Count(o => ISignUp(o, i, date) != null) < i.AttendeeLimit;
        return new
        {
            Id = su?.Id ?? 0, Intervention = InterventionW(p, i, date ?? Occurrences(i).FirstOrDefault(d => d >= Today), false), Type = su?.Type ?? 1,
            SignUpDate = su?.SignUpDate ?? date, Notes = su?.Notes, CreatedUserProfile = su == null ? null : Prof(su.CreatedBy), CreatedDate = su?.CreatedDate ?? default,
            PersonSignUpLimitType = s.InterventionSignUp.LimitType, PersonSignUpLimit = limit,
            IsAvailable = i.IsSelfSignUpAvailable && capacityLeft && WindowOpen(s.InterventionSignUp) && (date == null || InWindow(s.InterventionSignUp, date.Value)),
            IsOverSignUpLimit = i.EnforcePersonSignUpLimit && over
        };
    }

    static void MapInterventions(RouteGroupBuilder api)
    {
        api.MapGet("/intervention/today", (Person p) => Sch(p).Interventions.Where(i => i.Days.Contains(0)).OrderBy(i => i.Start).Select(i => InterventionW(p, i, Today)).ToList());
        api.MapGet("/intervention/upcoming", (Person p) => Sch(p).Interventions.Where(i => i.Days.Any(d => d > 0))
            .Select(i => (i, date: Occurrences(i).First(d => d > Today))).OrderBy(x => x.date).Select(x => InterventionW(p, x.i, x.date)).ToList());
        api.MapGet("/intervention/person/attendees", (Person p) => p.Attendance.Where(a => a.ItemType == 2).GroupBy(a => a.Code)
            .Select(g => (i: Sch(p).Interventions.FirstOrDefault(i => i.Code == g.Key), n: g.Count())).Where(x => x.i != null).Select(x => new
            {
                Intervention = InterventionW(p, x.i, Occurrences(x.i).First(), false), NumberOfCheckIns = x.n
            }).ToList());
        api.MapGet("/intervention/{code}/person/attendees", (Person p, string code) =>
            p.Attendance.Where(a => a.ItemType == 2 && a.Code == Api.Dec(code)).OrderByDescending(a => a.ArrivedLocal).Select(a => new
            {
                a.Id, Intervention = new { a.Code, Sch(p).Interventions.FirstOrDefault(i => i.Code == a.Code)?.Name }, ArrivedDateLocal = a.ArrivedLocal, DepartedDateLocal = a.DepartedLocal
            }).ToList());
        api.MapGet("/intervention/person/signups/upcoming", (Person p) => p.InterventionSignUps.Where(x => x.SignUpDate == null || x.SignUpDate >= Today)
            .Select(x => (x, i: Sch(p).Interventions.FirstOrDefault(i => i.Code == x.Code))).Where(y => y.i != null)
            .OrderBy(y => y.x.SignUpDate ?? DateTime.MaxValue).Select(y => ISignUpRow(p, y.i, y.x.SignUpDate, y.x)).ToList());
        api.MapGet("/intervention/signups/upcoming", (Person p) =>
        {
            var s = Sch(p); var w = s.InterventionSignUp;
            return new
            {
                Dates = s.Interventions.Where(i => i.IsSelfSignUpAvailable).SelectMany(Occurrences).Where(d => InWindow(w, d)).Distinct().OrderBy(d => d).ToList(),
                Times = w.Times.Select(t => new { t.Day, StartTime = TimeOn(Today, t.Start), EndTime = TimeOn(Today, t.End) }),
                IsSignUpClosed = !WindowOpen(w)
            };
        });
        api.MapGet("/intervention/person/signups/{date}", (Person p, string date) =>
        {
            if (!DateTime.TryParseExact(date, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out var day)) return Results.BadRequest();
            day = Local(day);
            var rows = Sch(p).Interventions.Where(i => Occurrences(i).Contains(day) && (i.IsSelfSignUpAvailable || ISignUp(p, i, day) != null)).OrderBy(i => i.Start)
                .Select(i => ISignUpRow(p, i, i.ManageSignUpByDate ? day : null, ISignUp(p, i, day))).ToList();
            return Results.Json(new { Date = day, SignUps = rows });
        });
        api.MapGet("/interventions/signups", (Person p) => Sch(p).Interventions.Where(i => i.IsSelfSignUpAvailable && Occurrences(i).Any(d => d >= Today))
            .Select(i => InterventionW(p, i, Occurrences(i).First(d => d >= Today))).ToList());
        api.MapGet("/interventions/{code}/signups/dates", (Person p, string code) =>
            Sch(p).Interventions.FirstOrDefault(i => i.Code == Api.Dec(code)) is Intervention i
                ? Results.Json(Occurrences(i).Where(d => InWindow(Sch(p).InterventionSignUp, d)).Select(d => ISignUpRow(p, i, d, ISignUp(p, i, d))).ToList())
                : Results.NotFound());
        api.MapPost("/interventions/person/signups/add", async (Person p, HttpRequest req) =>
        {
            var b = await Api.Body(req);
            var s = Sch(p);
            var i = s.Interventions.FirstOrDefault(x => x.Code == Api.Str(b, "Intervention", "Code"));
            if (i == null) return Text("This intervention was not found");
            if (!i.IsSelfSignUpAvailable) return Text($"{i.Name} is not open for self sign-up");
            if (!WindowOpen(s.InterventionSignUp)) return Text("Sign-up is closed right now");
            DateTime? date = Api.Date(b, "SignUpDate") is DateTime d ? Local(d.Date) : null;
            if (i.ManageSignUpByDate && (date == null || !Occurrences(i).Contains(date.Value) || !InWindow(s.InterventionSignUp, date.Value)))
                return Text($"{i.Name} does not take sign-ups on that date");
            if (!i.ManageSignUpByDate) date = null;
            if (ISignUp(p, i, date) != null) return Text($"You are already signed up for {i.Name}");
            if (i.AttendeeLimit > 0 && st.PersonsOf(s).Count(o => ISignUp(o, i, date) != null) >= i.AttendeeLimit) return Text($"Sorry, {i.Name} is full");
            if (i.EnforcePersonSignUpLimit && ILimit(p, i, date).over) return Text("Sorry, you have reached your sign-up limit");
            p.InterventionSignUps.Add(new InterventionSignUp { Id = st.NextId(), Code = i.Code, Type = 1, SignUpDate = date, CreatedBy = 1, CreatedDate = Now });
            return Text($"You are signed up for {i.Name}", 200);
        });
        api.MapDelete("/interventions/person/signups/cancel/{id:int}", (Person p, int id) =>
        {
            var x = p.InterventionSignUps.FirstOrDefault(y => y.Id == id);
            if (x == null) return Results.NotFound();
            if (x.Type == 0 || Sch(p).Interventions.FirstOrDefault(i => i.Code == x.Code)?.AllowSelfSignUpCancel != true) return Text("This sign-up can't be cancelled");
            p.InterventionSignUps.Remove(x);
            return Results.Ok();
        });
    }

    // ---------- flex sessions ----------
    static Track TrackOf(School s, Session x) => s.Tracks.First(t => t.Code == x.TrackCode);
    static object SessionW(School s, Session x, SessionDate d)
    {
        var t = TrackOf(s, x); var l = x.Location;
        return new
        {
            x.Id, x.Code, x.Name, x.Description, x.ImageFileName, x.Link, x.Contact, x.LocationText, x.RestrictToClassEnrollment,
            Track = new { t.Code, t.Name, t.ColorCode, t.SignUpOption, t.DailySignUpLimit, t.AllowSelfSignUpCancel, t.CheckInType },
            Location = l == null ? null : new { l.Name, l.Description, l.Latitude, l.Longitude, l.Radius, HasCoordinates = l.Latitude != 0 || l.Longitude != 0, l.TimeZone },
            SelectedDate = d == null ? null : new { Date = At(d.Day, null), d.CapacityLimitNumber, d.DisableSelfSignUp, d.Notes }
        };
    }
    static IEnumerable<(Session x, SessionDate d)> SessionDates(School s) => s.Sessions.SelectMany(x => x.Dates.Select(d => (x, d)));
    static int FlexCount(School s, string code, DateTime date) => st.PersonsOf(s).Sum(o => o.FlexSignUps.Count(f => f.SessionCode == code && f.Date == date));
    static bool FlexLimitReached(Person p, Track t, DateTime date, List<FlexSignUp> except = null) =>
        t.DailySignUpLimit > 0 && p.FlexSignUps.Count(f => except?.Contains(f) != true && f.Date == date && TrackOf(Sch(p), Sch(p).Sessions.First(x => x.Code == f.SessionCode)).Code == t.Code) >= t.DailySignUpLimit;
    static object FlexSignUpW(Person p, FlexSignUp f, bool withSession)
    {
        var s = Sch(p); var x = s.Sessions.First(y => y.Code == f.SessionCode); var d = x.Dates.FirstOrDefault(y => At(y.Day, null) == f.Date);
        return new
        {
            f.Id, f.Type, SelectedDateNotes = d?.Notes, SignUpDate = f.Date, f.Notes, AllowCancel = TrackOf(s, x).AllowSelfSignUpCancel && !f.IsLocked, f.IsLocked, f.LockedReason,
            Session = withSession ? SessionW(s, x, d) : null, CreatedUserProfile = Prof(f.CreatedBy), f.CreatedDate, CreatedDateLocal = Local(f.CreatedDate.ToLocalTime()),
            UpdatedUserProfile = Prof(f.CreatedBy), UpdatedDate = f.CreatedDate, UpdatedDateLocal = Local(f.CreatedDate.ToLocalTime())
        };
    }

    static void MapFlex(RouteGroupBuilder api)
    {
        object TrackSessionDate(School s, Session x, SessionDate d) => new { Date = At(d.Day, null), d.CapacityLimitNumber, d.DisableSelfSignUp, d.Notes, Session = SessionW(s, x, d) };
        api.MapGet("/api/v2/flex/today", (Person p) => SessionDates(Sch(p)).Where(y => y.d.Day == 0).Select(y => TrackSessionDate(Sch(p), y.x, y.d)).ToList());
        api.MapGet("/api/v2/flex/upcoming", (Person p) => SessionDates(Sch(p)).Where(y => y.d.Day > 0).OrderBy(y => y.d.Day).Select(y => TrackSessionDate(Sch(p), y.x, y.d)).ToList());
        api.MapGet("/api/v2/flex/person/attendees", (Person p) => p.Attendance.Where(a => a.ItemType == 1).GroupBy(a => a.Code)
            .Select(g => (x: Sch(p).Sessions.FirstOrDefault(x => x.Code == g.Key), g)).Where(y => y.x != null).Select(y => new
            {
                NumberOfCheckIns = y.g.Count(),
                TotalElapsedTime = y.g.Any(a => a.DepartedLocal != null) ? TimeSpan.FromTicks(y.g.Where(a => a.DepartedLocal != null).Sum(a => (a.DepartedLocal.Value - a.ArrivedLocal).Ticks)) : (TimeSpan?)null,
                Session = SessionW(Sch(p), y.x, null), Person = PersonItem(p)
            }).ToList());
        api.MapGet("/api/v2/flex/{code}/person/attendees", (Person p, string code) => p.Attendance.Where(a => a.ItemType == 1 && a.Code == Api.Dec(code))
            .OrderByDescending(a => a.ArrivedLocal).Select(a => new
            {
                a.Id, ArrivedDate = Utc(a.ArrivedLocal), ArrivedDateLocal = a.ArrivedLocal, DepartedDate = a.DepartedLocal is DateTime dd ? Utc(dd) : (DateTime?)null, DepartedDateLocal = a.DepartedLocal,
                a.Notes, Session = Sch(p).Sessions.FirstOrDefault(x => x.Code == a.Code) is Session x ? SessionW(Sch(p), x, x.Dates.FirstOrDefault(d => At(d.Day, null) == a.ArrivedLocal.Date)) : null,
                Person = PersonItem(p), Source = Src(a.SourceId), CreatedDate = Utc(a.ArrivedLocal), CreatedDateLocal = a.ArrivedLocal, UpdatedDate = Utc(a.DepartedLocal ?? a.ArrivedLocal), UpdatedDateLocal = a.DepartedLocal ?? a.ArrivedLocal
            }).ToList());
        api.MapGet("/api/v2/flex/person/signups/upcoming", (Person p) => p.FlexSignUps.Where(f => f.Date >= Today).OrderBy(f => f.Date).Select(f => FlexSignUpW(p, f, true)).ToList());
        api.MapGet("/api/v2/flex/signups/upcoming", (Person p) =>
        {
            var s = Sch(p); var w = s.FlexSignUp;
            return new
            {
                Dates = SessionDates(s).Select(y => At(y.d.Day, null)).Where(d => InWindow(w, d)).Distinct().OrderBy(d => d).ToList(),
                Times = w.Times.Select(t => new { t.Id, t.Day, StartTime = TimeOn(Today, t.Start), EndTime = TimeOn(Today, t.End) }),
                IsSignUpClosed = !WindowOpen(w)
            };
        });
        api.MapGet("/api/v2/flex/signups/cansignup", (Person p) => WindowOpen(Sch(p).FlexSignUp));
        api.MapGet("/api/v2/flex/signups/{date}", (Person p, string date) =>
        {
            if (!DateTime.TryParseExact(date, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out var day)) return Results.BadRequest();
            day = Local(day);
            var s = Sch(p);
            return Results.Json(SessionDates(s).Where(y => At(y.d.Day, null) == day).Select(y =>
            {
                var mine = p.FlexSignUps.FirstOrDefault(f => f.SessionCode == y.x.Code && f.Date == day);
                return new
                {
                    Date = day, NumberOfSignUps = FlexCount(s, y.x.Code, day), y.d.CapacityLimitNumber, y.d.DisableSelfSignUp, y.d.Notes,
                    SignUpLimitReached = FlexLimitReached(p, TrackOf(s, y.x), day), Session = SessionW(s, y.x, y.d), SignUp = mine == null ? new { Id = 0 } : FlexSignUpW(p, mine, false)
                };
            }).ToList());
        });
        api.MapPost("/api/v2/flex/signups/add", async (Person p, HttpRequest req) =>
        {
            var b = await Api.Body(req);
            var s = Sch(p);
            var x = s.Sessions.FirstOrDefault(y => y.Code == Api.Str(b, "Session", "Code"));
            if (x == null) return Text("This session was not found");
            var day = Api.Date(b, "SignUpDate") is DateTime d ? Local(d.Date) : Today;
            var date = x.Dates.FirstOrDefault(y => At(y.Day, null) == day);
            if (date == null || day < Today) return Text($"{x.Name} does not meet on {day:d}");
            if (!WindowOpen(s.FlexSignUp)) return Text("Sign-up is closed right now");
            var track = TrackOf(s, x);
            var replace = new List<FlexSignUp>();
            if (Api.Int(b, "ReplaceSignUpId") is int rid && rid > 0)
            {
                var old = p.FlexSignUps.FirstOrDefault(f => f.Id == rid);
                if (old == null) return Text("The sign-up to replace was not found");
                if (old.IsLocked) return Text($"This sign-up is locked: {old.LockedReason}");
                // An All Dates sign-up is replaced on its later dates too.
                replace = track.SignUpOption == 1 ? p.FlexSignUps.Where(f => f.SessionCode == old.SessionCode && f.Date >= old.Date && !f.IsLocked).ToList() : [old];
            }
            // All Dates tracks sign up for every later date of the session too.
            var days = track.SignUpOption == 1 ? x.Dates.Select(y => (date: y, day: At(y.Day, null))).Where(y => y.day >= day).ToList() : [(date, day)];
            foreach (var (dt, dy) in days)
            {
                if (p.FlexSignUps.Any(f => !replace.Contains(f) && f.SessionCode == x.Code && f.Date == dy)) { if (dy == day) return Text($"You are already signed up for {x.Name}"); continue; }
                if (dt.DisableSelfSignUp) return Text($"{x.Name} is not open for self sign-up on {dy:d}");
                if (dt.CapacityLimitNumber is int cap && FlexCount(s, x.Code, dy) - replace.Count(f => f.SessionCode == x.Code && f.Date == dy) >= cap) return Text($"Sorry, {x.Name} is full on {dy:d}");
                if (FlexLimitReached(p, track, dy, replace)) return Text($"You have reached the daily sign-up limit for {track.Name}");
                if (x.RestrictToClassEnrollment && !x.ClassIds.Intersect(p.ClassIds).Any()) return Text($"{x.Name} is only open to students enrolled in its class");
            }
            p.FlexSignUps.RemoveAll(replace.Contains);
            foreach (var (_, dy) in days.Where(y => !p.FlexSignUps.Any(f => f.SessionCode == x.Code && f.Date == y.day)))
                p.FlexSignUps.Add(new FlexSignUp { Id = st.NextId(), SessionCode = x.Code, Date = dy, Type = 1, CreatedBy = 1, CreatedDate = Now });
            return Text($"You are signed up for {x.Name}", 200);
        });
        api.MapDelete("/api/v2/flex/signups/cancel/{id:int}", (Person p, int id) =>
        {
            var f = p.FlexSignUps.FirstOrDefault(y => y.Id == id);
            if (f == null) return Results.NotFound();
            var x = Sch(p).Sessions.First(y => y.Code == f.SessionCode);
            if (f.IsLocked || !TrackOf(Sch(p), x).AllowSelfSignUpCancel) return Text("This sign-up can't be cancelled");
            p.FlexSignUps.Remove(f);
            return Results.Ok();
        });
    }

    // ---------- hall passes ----------
    static PersonPass OpenPass(Person p) => p.HallPasses.FirstOrDefault(h => h.ClosedDate == null && h.StartDate <= Now);
    static object PassW(Person p, PersonPass h, int result = 0)
    {
        if (h == null) return new { Id = 0, AddResult = result };
        var t = st.PassType(p, h.Code);
        var qr = Sch(p).HallPassQrCodes.FirstOrDefault(q => q.Code == h.QrCode);
        return new
        {
            h.Id, HallPass = new { t.Code, t.Name, t.Description, t.Duration }, HallPassQrCode = qr == null ? null : new { qr.Code, qr.Name },
            ActiveColorCode = t.ColorCode ?? "#2E7D32", h.StartDate, EndDate = h.ClosedDate ?? h.ExpirationDate, h.ExpirationDate, h.ClosedDate,
            CreatedUserProfile = Prof(h.CreatedBy), AddResult = result
        };
    }
    /// <summary>AddPersonHallPassResults: 0 Added, 1 Disabled, 2 HasExisting, 3 AtLimit, 6 AtIndividualLimit.</summary>
    static object AddPass(Person p, HallPass t, string qr)
    {
        var s = Sch(p);
        if (!Flag(s, qr == null ? "IsAddHallPassEnabled" : "IsScanHallPassEnabled")) return PassW(p, null, 1);
        if (OpenPass(p) is PersonPass open) return PassW(p, open, 2);
        if (t.Limit > 0 && st.PersonsOf(s).Count(o => OpenPass(o)?.Code == t.Code) >= t.Limit) return PassW(p, null, 3);
        if (t.DailyLimit > 0 && p.HallPasses.Count(h => h.Code == t.Code && h.StartDate.ToLocalTime().Date == Today) >= t.DailyLimit) return PassW(p, null, 6);
        var h = new PersonPass { Id = st.NextId(), Code = t.Code, QrCode = qr, StartDate = Now, ExpirationDate = Now.AddMinutes(t.Duration), CreatedBy = 1 };
        p.HallPasses.Add(h);
        return PassW(p, h, 0);
    }

    static void MapHallPass(RouteGroupBuilder api)
    {
        api.MapGet("/api/v2/hallpass", (Person p) => OpenPass(p) is PersonPass h ? Results.Json(PassW(p, h)) : None);
        api.MapGet("/api/v2/hallpass/selection", (Person p) => Sch(p).HallPasses.Select(t => new { t.Code, t.Name, t.Description, t.Duration }));
        api.MapGet("/api/v2/hallpass/upcoming", (Person p) => p.HallPasses.Where(h => h.ClosedDate == null && h.StartDate > Now).OrderBy(h => h.StartDate).Select(h => PassW(p, h)).ToList());
        api.MapGet("/api/v2/hallpass/completed", (Person p) => p.HallPasses.Where(h => h.ClosedDate != null).OrderByDescending(h => h.ClosedDate).Select(h => PassW(p, h)).ToList());
        api.MapPost("/api/v2/hallpass/add", async (Person p, HttpRequest req) =>
        {
            var b = await Api.Body(req);
            var t = st.PassType(p, Api.Str(b, "HallPass", "Code"));
            if (t == null) return Results.NotFound();
            var qr = Api.Str(b, "HallPassQrCode", "Code");
            return Results.Json(AddPass(p, t, Sch(p).HallPassQrCodes.Any(q => q.Code == qr) ? qr : null));
        });
        // A location's QR code opens a pass for that location, or closes the pass that is open (5 Closed).
        api.MapPost("/api/v2/hallpass/add/qrcode", async (Person p, HttpRequest req) =>
        {
            var code = Api.Str(await Api.Body(req))?.Trim();
            var qr = Sch(p).HallPassQrCodes.FirstOrDefault(q => q.Code == code);
            if (qr == null) return Results.NotFound();
            if (OpenPass(p) is PersonPass open)
            {
                open.ClosedDate = Now;
                return Results.Json(PassW(p, open, 5));
            }
            return Results.Json(AddPass(p, st.PassType(p, qr.HallPassCode), qr.Code));
        });
        api.MapDelete("/api/v2/hallpass/close/{id:int}", (Person p, int id) =>
        {
            var h = p.HallPasses.FirstOrDefault(x => x.Id == id && x.ClosedDate == null && x.StartDate <= Now);
            if (h == null) return Results.NotFound();
            h.ClosedDate = Now;
            return Results.Ok();
        });
    }
}
