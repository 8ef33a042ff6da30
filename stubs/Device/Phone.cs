// Device stand-in: the phone. It does what a MAUI platform does at start (the app's
// MauiProgram.CreateMauiApp(), the app's window through IApplication.CreateWindow, a main thread,
// the platform's answers and services) and then turns input lines into taps and sensor readings.
using System.Reflection;
using System.Text;
using MellaLio.Mobile;
using MellaLio.Mobile.Helpers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;

namespace MellaLio.Device;

/// <summary>
/// Starts the app's MauiProgram with a main loop as its dispatcher and handlers that only carry a
/// MauiContext, then turns each input line into a tap, typing, back, a tab switch or a sensor
/// reading run on that loop. Settle keeps calling Idle, with the busy flags of the dialogs and the
/// current page model as its condition, and repeats for as long as ShowCurrentContent reports true.
/// ShowCurrentContent builds the visible Shell page where a platform's renderer would, and
/// remembers a content that threw so that the next pass stops at it. Print gathers events under a
/// lock, and Show drains them into the next Screen after the page, popups, tabs and new toasts.
/// </summary>
public sealed class Phone
{
    readonly MainLoop _loop = new();
    readonly DeviceGeolocation _geolocation = new();
    readonly StringBuilder _events = new();
    DevicePermissions _permissions;
    Window _window;
    int _toastsSeen;
    IShellContentController _failed;

    /// <summary>The default server address: the SchoolApi on this machine.</summary>
    public const string DefaultApi = "http://127.0.0.1:5080/";

    /// <summary>Starts the app as a phone would, on a data folder that holds what the phone stores.</summary>
    public Phone(string api, string dataFolder)
    {
        _loop.Error = e => Print("[crash] " + e);
        DispatcherProvider.SetCurrent(_loop);
        Essentials.SetMainThread(_loop);
        Essentials.Install(dataFolder, Print, _geolocation);
        DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(new DeviceFontSizes());
        // The app's server addresses point at this machine.
        api = api.TrimEnd('/') + "/";
        AppConstants.ApiBaseUri = api;
        AppConstants.AuthApiBaseUri = api;
        AppConstants.AuthApiAuthorizationUrl = $"{api}api/v1/authorize";
        _loop.Invoke(Start);
        Settle();
    }

    void Start()
    {
        // A new phone: no popup, toast, beacon in range or Bluetooth refusal of an earlier one (in the same process).
        Mopups.Services.MopupService.Instance.PopAllAsync(false);
        Shiny.Beacons.BeaconRangingManager.Access = Shiny.AccessState.Available;
        Shiny.Beacons.BeaconRangingManager.OutOfRange();
        _toastsSeen = Controls.UserDialogs.Maui.UserDialogs.Instance.Toasts.Count;
        var mauiApp = MauiProgram.CreateMauiApp();
        _permissions = new DevicePermissions(Print);
        var context = new MauiContext(new PlatformServices(mauiApp.Services, _loop, _permissions));
        var app = (Application)mauiApp.Services.GetRequiredService<IApplication>();
        app.Handler = new DeviceHandler(context);
        _window = (Window)((IApplication)app).CreateWindow(new ActivationState(context));
        _window.Handler = new DeviceHandler(context);
        ((IWindow)_window).Created();
        ((IWindow)_window).Activated();
    }

    void Print(string line)
    {
        lock (_events) _events.AppendLine(line);
    }

    /// <summary>Waits until the app is quiet, showing the pages a platform would show meanwhile.</summary>
    void Settle()
    {
        do _loop.Idle(() => Controls.UserDialogs.Maui.UserDialogs.Instance.IsBusy || ModelIsBusy());
        while (_loop.Invoke(ShowCurrentContent));
    }

    /// <summary>A page model that is busy (an IsBusy of its own, as a tap's short wait sets) has more to do.</summary>
    bool ModelIsBusy() => (_window.Page as Shell)?.CurrentPage?.BindingContext is { } model && model.GetType().GetProperty("IsBusy")?.GetValue(model) is true;

    /// <summary>
    /// A platform's Shell renderer creates the page of the visible ShellContent (through the window's
    /// services); nothing else does, so the Device does it.
    /// </summary>
    bool ShowCurrentContent()
    {
        if (_window.Page is not Shell { CurrentItem.CurrentItem.CurrentItem: IShellContentController content }) return false;
        if (content.Page != null || content == _failed) return false;
        try
        {
            content.GetOrCreateContent();
        }
        catch (Exception e)
        {
            _failed = content;
            Print("[crash] " + e);
        }
        return true;
    }

    /// <summary>What the screen shows now: the current page, popups on top, and what happened since the last input.</summary>
    public string Show() => _loop.Invoke(() => Draw().ToString());

    Screen Draw()
    {
        var screen = new Screen();
        lock (_events)
        {
            if (_events.Length > 0) screen.Note(_events.ToString().TrimEnd());
            _events.Clear();
        }
        if (_window.Page is Shell shell)
        {
            if (shell.CurrentPage != null) screen.Page(shell.CurrentPage);
            screen.Tabs(shell);
        }
        else if (_window.Page != null) screen.Page(_window.Page);
        foreach (var popup in Popups()) screen.Page(popup, "popup");
        foreach (var line in DialogStatus()) screen.Note(line);
        return screen;
    }

    static IEnumerable<Page> Popups() => Mopups.Services.MopupService.Instance.PopupStack;

    /// <summary>The busy indicator, and the toasts shown since the last screen.</summary>
    IEnumerable<string> DialogStatus()
    {
        var dialogs = Controls.UserDialogs.Maui.UserDialogs.Instance;
        var toasts = dialogs.Toasts;
        foreach (var toast in toasts.Skip(_toastsSeen)) yield return $"[toast] {toast.Message}";
        _toastsSeen = toasts.Count;
        if (dialogs.BusyMessage is { } busy) yield return $"(busy{(busy.Length > 0 ? ": " + busy : "")})";
    }

    /// <summary>Takes one input line, lets the app answer, and returns the screen.</summary>
    public string Input(string line)
    {
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return Show();
        var rest = words.Length > 1 ? words[1].Trim() : "";
        string answer;
        try
        {
            answer = Command(words[0].ToLowerInvariant(), rest);
        }
        catch (Exception e)
        {
            answer = "[crash] " + e;
        }
        if (answer != null) Print(answer);
        Settle();
        return Show();
    }

    string Command(string command, string rest) =>
        command switch
        {
            "tap" => _loop.Invoke(() => Tap(rest)),
            "type" => _loop.Invoke(() => Type(rest)),
            "back" => _loop.Invoke(Back),
            "tab" => _loop.Invoke(() => Tab(rest)),
            "scan" => _loop.Invoke(() => { Camera.MAUI.CameraView.Scan(rest); return $"(the camera sees \"{rest}\")"; }),
            "beacon" => Beacon(rest),
            "location" => Location(rest),
            "deny" => Deny(rest),
            _ => "? commands: tap TEXT, type FIELD TEXT, back, tab TITLE, scan TEXT, beacon MAJOR, location LAT LON, deny PERMISSION, quit"
        };

    /// <summary>What a tap can reach: the top popup if one is open (it is modal), else the page.</summary>
    Screen Touchable()
    {
        var popup = Popups().LastOrDefault();
        var screen = new Screen();
        if (popup != null) screen.Page(popup);
        else if (_window.Page is Shell shell) screen.Page(shell.CurrentPage);
        else screen.Page(_window.Page);
        return screen;
    }

    static T Find<T>(List<T> spots, string text, Func<T, string> name)
    {
        bool Is(T s, Func<string, string, bool> match) => name(s) is { } n && match(n.Trim(' ', '[', ']', ':', '.'), text);
        return spots.FirstOrDefault(s => Is(s, (n, t) => n.Equals(t, StringComparison.OrdinalIgnoreCase)))
               ?? spots.FirstOrDefault(s => Is(s, (n, t) => n.StartsWith(t, StringComparison.OrdinalIgnoreCase)))
               ?? spots.FirstOrDefault(s => Is(s, (n, t) => n.Contains(t, StringComparison.OrdinalIgnoreCase)));
    }

    string Tap(string text)
    {
        var spot = Find(Touchable().Spots, text, s => s.Text);
        if (spot == null) return $"(nothing shows \"{text}\")";
        for (var element = spot.Element; element != null; element = element.Parent)
        {
            switch (element)
            {
                case Button button:
                    ((IButton)button).Clicked();
                    return null;
                case ImageButton button:
                    ((IImageButton)button).Clicked();
                    return null;
                case SwipeItem swipe:
                    ((Microsoft.Maui.ISwipeItem)swipe).OnInvoked();
                    return null;
                case MenuItem item:
                    ((IMenuItemController)item).Activate();
                    return null;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return null;
                case CheckBox check:
                    check.IsChecked = !check.IsChecked;
                    return null;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap:
                    // On a device the platform's gesture handling raises a tap; here the
                    // recognizer's non-public SendTapped is called by reflection with the view and
                    // a null parameter, so a change to that member's name or signature makes this
                    // line throw.
                    typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!
                        .Invoke(tap, [view, null]);
                    return null;
            }
            if (element == spot.ItemRoot) break;
        }
        if (spot.Owner is SelectableItemsView { SelectionMode: not SelectionMode.None } list)
        {
            if (list.SelectionMode == SelectionMode.Single) list.SelectedItem = spot.Item;
            else list.SelectedItems.Add(spot.Item);
            return null;
        }
        return $"(\"{text}\" does nothing)";
    }

    string Type(string rest)
    {
        var fields = Touchable().Fields;
        Screen.Spot field = null;
        var text = "";
        if (rest.StartsWith('"') && rest.IndexOf('"', 1) is var close and > 0)
        {
            field = Find(fields, rest[1..close], f => f.Text);
            text = rest[(close + 1)..].Trim();
        }
        else
        {
            var words = rest.Split(' ');
            for (var n = words.Length - 1; n >= 1 && field == null; n--)
            {
                field = Find(fields, string.Join(' ', words[..n]), f => f.Text);
                text = string.Join(' ', words[n..]);
            }
        }
        if (field == null) return $"(no field \"{rest}\"; fields: {string.Join(", ", fields.Select(f => f.Text))})";
        if (field.Element is DatePicker date) date.Date = DateTime.Parse(text);
        else if (field.Element is Picker picker)
        {
            if (Find(picker.Items.ToList(), text, item => item) is not { } item) return $"(no item \"{text}\"; items: {string.Join(", ", picker.Items)})";
            picker.SelectedIndex = picker.Items.IndexOf(item);
        }
        else ((InputView)field.Element).Text = text;
        return null;
    }

    string Back()
    {
        // Back closes the top popup, as Mopups does on a phone.
        if (Popups().Any())
        {
            Mopups.Services.MopupService.Instance.PopAsync();
            return null;
        }
        return _window.Page?.SendBackButtonPressed() == true ? null : "(back would leave the app)";
    }

    string Tab(string title)
    {
        if (_window.Page is not Shell { CurrentItem: { } item }) return "(no tabs)";
        var section = item.Items.FirstOrDefault(s => string.Equals(s.Title, title, StringComparison.OrdinalIgnoreCase));
        if (section == null) return $"(no tab \"{title}\")";
        ((IShellItemController)item).ProposeSection(section);
        return null;
    }

    string Beacon(string major)
    {
        if (!ushort.TryParse(major, out var value)) return "(beacon MAJOR: a number)";
        Shiny.Beacons.BeaconRangingManager.ComeInRange(new Shiny.Beacons.Beacon(AppConstants.BeaconUuid, value));
        return $"(beacon {value} in range)";
    }

    string Deny(string permission)
    {
        if (permission.Equals("Bluetooth", StringComparison.OrdinalIgnoreCase))
            Shiny.Beacons.BeaconRangingManager.Access = Shiny.AccessState.Denied;
        return _permissions.Deny(permission);
    }

    string Location(string rest)
    {
        var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length != 2 || !double.TryParse(parts[0], System.Globalization.CultureInfo.InvariantCulture, out var lat)
            || !double.TryParse(parts[1], System.Globalization.CultureInfo.InvariantCulture, out var lon))
            return "(location LAT LON)";
        _geolocation.Move(new Location(lat, lon) { Timestamp = DateTimeOffset.UtcNow });
        return $"(now at {lat}, {lon})";
    }
}
