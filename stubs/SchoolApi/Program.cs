// Stand-in for the school web service and its sign-in service (see README, "SchoolApi"): one in-memory
// server for the API paths and the AUTH paths, seeded from seed.json in this folder. The e-mailed
// one-time code goes to the console and to mailbox.txt in this folder; the SSO browser step redirects
// straight back to the app with a one-use code. Start: dotnet run --project stubs/SchoolApi -- --urls http://127.0.0.1:5080
// Options: --seed <file>, --mailbox <file>.
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using SchoolApi;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;
    o.SerializerOptions.IncludeFields = true;
});
var app = builder.Build();

var dir = Assembly.GetExecutingAssembly().GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == "ProjectDir")?.Value;
if (dir == null || !Directory.Exists(dir)) dir = AppContext.BaseDirectory;
var store = new Store(app.Configuration["seed"] ?? Path.Combine(dir, "seed.json"));
var mailbox = app.Configuration["mailbox"] ?? Path.Combine(dir, "mailbox.txt");

// One request at a time: the state is plain lists.
var gate = new SemaphoreSlim(1);
app.Use(async (c, next) =>
{
    await gate.WaitAsync();
    try { await next(); } finally { gate.Release(); }
});

bool KeyOk(HttpContext c) => store.Data.ApiKeys.Contains(c.Request.Headers["X-Api-Key"].ToString());
IResult AuthError(int status, string message) => Results.Json(new { Value = message }, statusCode: status);

// Lookups (X-Api-Key)
var keyed = app.MapGroup("").AddEndpointFilter(async (ctx, next) => KeyOk(ctx.HttpContext) ? await next(ctx) : AuthError(401, "Invalid API key"));
keyed.MapGet("/countries", () => store.Data.Countries.Select(c => new { c.Code, c.Name }));
keyed.MapGet("/countries/{code}/states", (string code) =>
    store.Data.States.Where(s => string.Equals(s.CountryCode, Api.Dec(code), StringComparison.OrdinalIgnoreCase)).Select(s => new { s.Code, s.Name }));
keyed.MapGet("/states/{code}/schools", (string code) =>
    store.Data.Schools.Where(s => string.Equals(s.State, Api.Dec(code), StringComparison.OrdinalIgnoreCase)).Select(s => new
    {
        School = new { s.Code, s.Name, s.City, s.State },
        SchoolYear = new { s.SchoolYear.Id, s.SchoolYear.Name },
        s.AuthenticationMethod,
        s.IsGoogleSignInEnabled,
        s.IsMicrosoftSignInEnabled,
        s.IsCleverSignInEnabled,
        s.IsClassLinkSignInEnabled,
        s.ImageFileName,
        s.ContactName,
        s.ContactEmailAddress,
        s.ContactPhoneNumber
    }));

// Sign-in service (X-Api-Key + X-School-Key)
keyed.MapGet("/api/v2/otp/{school}/{yearId}/{email}/{state}/{challenge}/{method}", (HttpContext c, string school, int yearId, string email, string state, string challenge, string method) =>
{
    var s = store.FindSchool(Api.Dec(school));
    email = Api.Dec(email);
    if (s == null || !string.Equals(c.Request.Headers["X-School-Key"], s.Code, StringComparison.OrdinalIgnoreCase) || s.SchoolYear.Id != yearId)
        return AuthError(401, "The school is not valid");
    if (s.AuthenticationMethod != 17) return AuthError(401, "This school does not sign in by e-mail");
    if (method != "S256") return AuthError(400, "Unsupported code challenge method");
    var p = store.PersonsOf(s).FirstOrDefault(x => string.Equals(x.EmailAddress, email, StringComparison.OrdinalIgnoreCase));
    if (p == null) return AuthError(401, "The e-mail address is not valid");
    var otp = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
    var pending = new Pending(Guid.NewGuid().ToString("N"), s.Code, p.EmailAddress, Api.Dec(challenge), otp, null);
    store.Pendings[pending.AuthorizationCode] = pending;
    var mail = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} To: {p.EmailAddress} School: {s.Code} Your one-time code is {otp}";
    Console.WriteLine("MAIL " + mail);
    File.AppendAllText(mailbox, mail + Environment.NewLine);
    return Results.Json(new { pending.AuthorizationCode, State = Api.Dec(state), EmailAddress = p.EmailAddress });
});

keyed.MapPost("/api/v2/otp", async (HttpContext c) =>
{
    var b = await Api.Body(c.Request);
    var (s, error) = TokenSchool(c, b);
    if (error != null) return error;
    var code = Api.Str(b, "AuthorizationCode") ?? "";
    if (!store.Pendings.TryGetValue(code, out var pending) || pending.Scheme != null || pending.SchoolCode != s.Code)
        return AuthError(401, "The sign-in request is not valid, please request a new code");
    if (!string.Equals(Api.Str(b, "EmailAddress"), pending.Email, StringComparison.OrdinalIgnoreCase) || Api.Str(b, "OneTimePassword")?.Trim() != pending.Otp)
        return AuthError(401, "The one-time code is not valid");
    if (Api.Challenge(Api.Str(b, "CodeVerifier") ?? "") != pending.Challenge) return AuthError(401, "The code verifier does not match");
    store.Pendings.Remove(code);
    return Issue(c, s, store.PersonsOf(s).First(p => p.EmailAddress == pending.Email));
});

keyed.MapPost("/api/v1/persontoken", async (HttpContext c) =>
{
    var b = await Api.Body(c.Request);
    var (s, error) = TokenSchool(c, b);
    if (error != null) return error;
    var code = Api.Str(b, "AuthorizationCode");
    Person p;
    if (!string.IsNullOrEmpty(code))
    {
        // SSO: the code from /api/v1/authorize, accepted once.
        if (!store.Pendings.Remove(code, out var pending) || pending.Scheme == null) return AuthError(401, "The sign-in code is not valid");
        if (Api.Challenge(Api.Str(b, "CodeVerifier") ?? "") != pending.Challenge) return AuthError(401, "The code verifier does not match");
        var enabled = pending.Scheme switch { "Google" => s.IsGoogleSignInEnabled, "Microsoft" => s.IsMicrosoftSignInEnabled, "Clever" => s.IsCleverSignInEnabled, "ClassLink" => s.IsClassLinkSignInEnabled, _ => false };
        var matches = store.PersonsOf(s).Where(x => x.SsoProviders.Contains(pending.Scheme) && (pending.Email == null || string.Equals(x.EmailAddress, pending.Email, StringComparison.OrdinalIgnoreCase))).ToList();
        if (!enabled || matches.Count != 1) return AuthError(401, "This account cannot sign in to this school");
        p = matches[0];
    }
    else
    {
        var matches = store.PersonsOf(s).Where(x => Api.Matches(s.AuthenticationMethod, x, b)).ToList();
        if (matches.Count != 1) return AuthError(401, "The student details are not valid");
        p = matches[0];
    }
    return Issue(c, s, p);
});

// The SSO browser step: no provider here, the browser is sent straight back with a one-use code.
// ?login_hint=<e-mail> picks the account; without it the school's one account of that provider is used.
app.MapGet("/api/v1/authorize/{scheme}/{state}/{challenge}/{method}", (HttpContext c, string scheme, string state, string challenge, string method) =>
{
    if (method != "S256") return Results.BadRequest();
    var hint = c.Request.Query["login_hint"].ToString();
    var pending = new Pending(Guid.NewGuid().ToString("N"), null, hint.Length > 0 ? hint : null, Api.Dec(challenge), null, scheme);
    store.Pendings[pending.AuthorizationCode] = pending;
    var query = $"state={Uri.EscapeDataString(Api.Dec(state))}&code={pending.AuthorizationCode}" + (pending.Email != null ? "&email=" + Uri.EscapeDataString(pending.Email) : "");
    Console.WriteLine($"SSO {scheme}: redirect with code {pending.AuthorizationCode}");
    return Results.Redirect("mellalio://?" + query);
});

// Stand-in helper: a staff member sends a notification to a student (X-Api-Key; body {Number, Title, Message, Type}).
keyed.MapPost("/stub/notifications", async (HttpContext c) =>
{
    var b = await Api.Body(c.Request);
    var p = store.Data.Persons.FirstOrDefault(x => x.Number == Api.Str(b, "Number") && (Api.Str(b, "SchoolCode") == null || x.SchoolCode == Api.Str(b, "SchoolCode")));
    if (p == null) return Results.NotFound();
    var n = Api.Notify(store, p, Api.Int(b, "Type") ?? 0, Api.Str(b, "Title"), Api.Str(b, "Message"));
    return Results.Json(new { n.Id });
});

// Stand-in helper: the school starts an emergency (X-Api-Key; body {SchoolCode, Name, StudentMessage, IsDrill}); its start moves the change date.
keyed.MapPost("/stub/emergency", async (HttpContext c) =>
{
    var b = await Api.Body(c.Request);
    var s = store.FindSchool(Api.Str(b, "SchoolCode"));
    if (s == null) return Results.NotFound();
    s.Emergency = new Emergency { Id = store.NextId(), Name = Api.Str(b, "Name"), StudentMessage = Api.Str(b, "StudentMessage"), IsDrill = b?["IsDrill"]?.GetValue<bool>() ?? false, StartDateTime = DateTime.UtcNow };
    return Results.Json(new { s.Emergency.Id });
});

(School, IResult) TokenSchool(HttpContext c, JsonNode b)
{
    var s = store.FindSchool(c.Request.Headers["X-School-Key"].ToString());
    if (s == null || !string.Equals(Api.Str(b, "SchoolCode") ?? s.Code, s.Code, StringComparison.OrdinalIgnoreCase)) return (null, AuthError(401, "The school is not valid"));
    if (Api.Older(Api.Str(b, "AppVersion"), s.MinimumAppVersion)) return (null, AuthError(410, "Please update the app"));
    return (s, null);
}

IResult Issue(HttpContext c, School s, Person p)
{
    var today = DateTime.UtcNow.Date;
    if (store.Tokens.Values.Count(t => t.Person == p && t.Created >= today) >= s.RegistrationLimit)
        return AuthError(403, "Too many registrations");
    var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
    store.Tokens[token] = new(token, p, DateTime.UtcNow);
    c.Response.Headers["Token"] = token;
    Console.WriteLine($"TOKEN issued to {p.FirstName} {p.LastName} ({s.Code})");
    return Results.Ok();
}

// Everything else: X-School-Key + Token; an unknown or missing token gets 401 before the handler binds its Person.
var api = app.MapGroup("").WithMetadata(new TokenRequired());
app.UseRouting();
app.Use(async (c, next) =>
{
    if (c.GetEndpoint()?.Metadata.GetMetadata<TokenRequired>() != null)
    {
        if (!store.Tokens.TryGetValue(c.Request.Headers["Token"].ToString(), out var grant)
            || !string.Equals(c.Request.Headers["X-School-Key"], grant.Person.SchoolCode, StringComparison.OrdinalIgnoreCase))
        {
            await Results.Json(new { Value = "Unauthorized" }, statusCode: 401).ExecuteAsync(c);
            return;
        }
        c.Items["person"] = grant.Person;
    }
    await next();
});
Endpoints.Map(api, store);

app.Run();

record TokenRequired;

/// <summary>Request helpers: the body read case-insensitively, path segments decoded, PKCE and sign-in matching.</summary>
public static class Api
{
    static readonly JsonNodeOptions NodeOptions = new() { PropertyNameCaseInsensitive = true };

    /// <summary>Route values arrive decoded except %2F.</summary>
    public static string Dec(string s) => s?.Replace("%2F", "/").Replace("%2f", "/");

    public static async Task<JsonNode> Body(HttpRequest r)
    {
        var text = await new StreamReader(r.Body).ReadToEndAsync();
        if (string.IsNullOrWhiteSpace(text)) return new JsonObject();
        try { return JsonNode.Parse(text, NodeOptions) ?? new JsonObject(); }
        catch (JsonException) { return JsonValue.Create(text); }
    }

    public static JsonNode Node(JsonNode n, params string[] path)
    {
        foreach (var k in path) n = (n as JsonObject)?[k];
        return n;
    }

    public static string Str(JsonNode n, params string[] path) =>
        Node(n, path) is JsonValue v ? (v.TryGetValue<string>(out var s) ? s : v.ToJsonString()) : null;

    public static int? Int(JsonNode n, params string[] path) =>
        Node(n, path) is JsonValue v && int.TryParse(v.TryGetValue<string>(out var s) ? s : v.ToJsonString(), out var i) ? i : null;

    public static DateTime? Date(JsonNode n, params string[] path) =>
        Str(n, path) is string s && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d) ? d : null;

    /// <summary>The app's challenge: base64url of the base64 text of SHA-256(verifier).</summary>
    public static string Challenge(string verifier) =>
        Convert.ToBase64String(Encoding.UTF8.GetBytes(Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(verifier)))))
            .TrimEnd('=').Replace('+', '-').Replace('/', '_');

    public static bool Older(string version, string minimum) =>
        minimum != null && Version.TryParse(Pad(version), out var v) && Version.TryParse(Pad(minimum), out var m) && v < m;

    static string Pad(string v) => v == null ? null : v.Count(ch => ch == '.') == 0 ? v + ".0" : v;

    /// <summary>Matches a student by the fields that the school's authentication method names.</summary>
    public static bool Matches(int method, Person p, JsonNode b)
    {
        bool Same(string a, string x) => !string.IsNullOrWhiteSpace(a) && string.Equals(a?.Trim(), x?.Trim(), StringComparison.OrdinalIgnoreCase);
        bool Id() => Same(Str(b, "Number"), p.Number);
        bool Second() => Same(Str(b, "SecondaryNumber"), p.SecondaryNumber);
        bool Last() => Same(Str(b, "LastName"), p.LastName);
        bool Birth() => p.Birthdate != null && Date(b, "Birthdate")?.Date == p.Birthdate.Value.Date;
        bool Pass() => p.Passcode != null && Str(b, "Passcode") == p.Passcode;
        return method switch
        {
            1 => Id() && Last(),
            2 => Id() && Birth(),
            3 => Id(),
            4 => Second() && Last(),
            5 => Second() && Birth(),
            6 => Second(),
            7 => Last() && Birth(),
            12 => Id() && Pass(),
            13 => Second() && Pass(),
            14 => Last() && Pass(),
            15 => Birth() && Pass(),
            16 => Pass(),
            _ => false
        };
    }

    public static Notification Notify(Store store, Person p, int type, string title, string message)
    {
        // Whole seconds, each later than the last, so the app's incremental fetch (CreatedDate > newest ticks) sees it.
        var now = DateTime.UtcNow;
        now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
        var last = p.Notifications.Select(x => x.CreatedDate).DefaultIfEmpty().Max();
        var n = new Notification { Id = store.NextId(), Type = type, Title = title, Message = message, CreatedDate = now > last ? now : last.AddSeconds(1) };
        p.Notifications.Add(n);
        return n;
    }
}
