// Example: a caller of the UI kit (UXDivers.Mirimex, UXDivers.Mirimex.Maps). It builds a small
// page with the kit's parts, uses each once and prints what the kit's own code produced. No device
// exists here, so the program does the little that a MAUI platform does: a main thread (the
// dispatcher), the app's window with a MauiContext (where animations find their animation manager and
// the kit its alert service), and the device's idiom. No licence file ships: the kit's notice
// ([MIRIMEX LICENSE]) shows, and the parts run behind it.
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Reflection;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Maps;
using UXDivers.Mirimex;
using UXDivers.Mirimex.Animations;
using UXDivers.Mirimex.Charts;
using UXDivers.Mirimex.Maps;

// Installed as the dispatcher provider before any element is built, so any code that asks the
// provider for a dispatcher gets this loop, whose queue is drained only inside Run.
var loop = new MainLoop();
DispatcherProvider.SetCurrent(loop);
// DeviceInfo's setter is not public, so it is reached by reflection. GetMethod returns null when
// no such method exists, and the ! then lets Invoke fail with a NullReferenceException.
typeof(DeviceInfo).GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [new PhoneInfo()]);
// Builds the service provider that the window's MauiContext wraps, with the kit's builder
// extensions adding their services to it.
var mauiApp = MauiApp.CreateBuilder().UseMirimex().UseMirimexMaps().Build();

// The app's window, as a platform opens it.
var page = new ContentPage { Title = "Kit example" };
var context = new MauiContext(mauiApp.Services);
var app = new Application { MainPage = page };
// The window is created through IApplication with an activation state that carries the context,
// and the ContextHandler then hands that same context to the window.
var window = (Window)((IApplication)app).CreateWindow(new ActivationState(context));
window.Handler = new ContextHandler(context);

// The page's parts, made once the window is open (the kit's licence notice shows in it).
var box = new BoxView { Color = Colors.Teal, WidthRequest = 40, HeightRequest = 40 };
var chart = new BarChart { HeightRequest = 150 };
var presenter = new DataPresenter();
// The three corner radii differ (4, 20 and 8), so the corner value Cell prints shows which of the
// settings the label applied.
var day = new CalendarDayLabel
{
    Text = "14", TextColor = Colors.Black, CornerRadius = 4,
    TodayTextColor = Colors.White, TodayBackgroundColor = Colors.Blue, TodayCornerRadius = 20,
    SelectedDateTextColor = Colors.Black, SelectedDateBackgroundColor = Colors.Gold, SingleSelectionCornerRadius = 8
};
// Must stay a string array, because the printout casts ItemsSource back to string[].
var rows = new StripedCollectionView
{
    ItemsSource = new[] { "Math", "Art", "Music" }, SelectedItemPosition = 1,
    EvenRowsBackgroundColor = Colors.White, OddRowsBackgroundColor = Colors.LightGray, SelectedItemBackgroundColor = Colors.Gold
};
var map = new UXDivers.Mirimex.Maps.Map(new MapSpan(new Location(30.2672, -97.7431), 0.5, 0.5)) { MapStyle = MapStyle.Dark };
var pinContent = new Label();
// Without a source, the binding reads Name from whatever BindingContext the label gets. For a
// Student named Ana, the format gives "[Ana]".
pinContent.SetBinding(Label.TextProperty, new Binding("Name", stringFormat: "[{0}]"));
map.Pins.Add(new UXDivers.Mirimex.Maps.Pin { Label = "Old Mill School", Address = "1 Mill Road", Location = new Location(30.2849, -97.7341), PinContent = pinContent });
map.Pins.Add(new UXDivers.Mirimex.Maps.Pin { Label = "Library", Address = "2 Main Street", Location = new Location(30.2711, -97.7437) });
page.Content = new VerticalStackLayout { box, chart, presenter, day, rows, map };
// Each rule pairs a data type with a label template whose format names that type, so the printed
// text shows which rule DataPresenter chose for each Data value.
DataPresenter.GetTemplatingRules(page).Add(Rule<Student>("Student {0}"));
DataPresenter.GetTemplatingRules(page).Add(Rule<Teacher>("Teacher {0}"));

// Run installs the loop as the SynchronizationContext before calling this lambda, so each await
// below resumes through the loop's queue on the same thread.
loop.Run(async () =>
{
    Console.WriteLine("Animations (the box's state after each):");
    // Each entry pairs an animation with a closure that reads back the property it drives. The
    // closure runs after the animation's Task completes, so it prints the final value.
    var animations = new (BaseAnimation Animation, Func<string> State)[]
    {
        (new AnimationFadeTo { Opacity = 0.5 }, () => $"Opacity {box.Opacity}"),
        (new AnimationRotateTo { Rotation = 90 }, () => $"Rotation {box.Rotation}"),
        (new AnimationRotateX { Rotation = 30 }, () => $"RotationX {box.RotationX}"),
        (new AnimationRotateY { Rotation = 45 }, () => $"RotationY {box.RotationY}"),
        (new AnimationScaleTo { Scale = 1.5 }, () => $"Scale {box.Scale}"),
        (new AnimationScaleX { Scale = 2 }, () => $"ScaleX {box.ScaleX}"),
        (new AnimationScaleY { Scale = 0.5 }, () => $"ScaleY {box.ScaleY}"),
        (new AnimationTranslateTo { TranslateX = 10, TranslateY = 20 }, () => $"Translation ({box.TranslationX}, {box.TranslationY})"),
        (new AnimationTranslateX { TranslateX = 40 }, () => $"Translation ({box.TranslationX}, {box.TranslationY})"),
        (new AnimationTranslateY { TranslateY = -5 }, () => $"Translation ({box.TranslationX}, {box.TranslationY})"),
    };
    // Every animation targets the same box in turn, so effects build up and each printed state
    // includes what earlier animations left.
    foreach (var (animation, state) in animations)
    {
        animation.Target = box;
        animation.Duration = 40;
        animation.Easing = EasingType.CubicOut;
        // The await hands control back to Run, which keeps draining the queue until this Task
        // completes.
        await animation.Start();
        // The -20 left-aligns the class name in a 20-character column. AnimationTranslateTo is
        // exactly 20 characters, so it fills the column.
        Console.WriteLine($"  {animation.GetType().Name,-20} {state()}");
    }

    // Only the keys (Mon, Tue, Wed, Thu) reach the drawing. OnDraw never reads the values.
    chart.Series.Add(new() { ["Mon"] = 3, ["Tue"] = 5, ["Wed"] = 2 });
    chart.Series.Add(new() { ["Tue"] = 1, ["Thu"] = 4, ["Mon"] = 2 });
    // DispatchProxy builds an ICanvas whose every call lands in TextCanvas.Invoke. The cast
    // through object reaches the TextCanvas side of the proxy to read the strings it kept.
    var canvas = DispatchProxy.Create<ICanvas, TextCanvas>();
    // Drawn by hand into a fixed 300 x 150 rectangle, since no platform view lays the chart out.
    chart.Drawable.Draw(canvas, new RectF(0, 0, 300, 150));
    Console.WriteLine("Chart, labels drawn: " + string.Join(", ", ((TextCanvas)(object)canvas).Strings));

    presenter.Data = new Teacher("Rivera");
    // The Label cast succeeds only if a template produced Content. Both records expose the Name
    // that the label's binding reads.
    Console.WriteLine($"DataPresenter, Teacher data: {((Label)presenter.Content).Text}");
    presenter.Data = new Student("Ana");
    Console.WriteLine($"DataPresenter, Student data: {((Label)presenter.Content).Text}");

    var expressions = new ExpressionContextProvider("KitExample", null);
    var converter = new XamlValueConverterProvider();
    // Gives every case below the same compile-then-invoke sequence with the same converter
    // provider.
    object Evaluate(ILambda lambda)
    {
        lambda.Compile();
        return lambda.Invoke(converter);
    }
    Console.WriteLine("Lambdas:");
    // With x = 21, the delegate gives 21 * 2 = 42.
    Console.WriteLine("  FuncLambda x * 2, x = 21: " + Evaluate(new FuncLambda(Expression("x * 2", ("x", 21, null)), expressions, x => (int)x * 2)));
    // The values are strings, and an (int) cast of a boxed string throws InvalidCastException.
    // This call succeeds only if they reach the delegate already converted to the declared int,
    // giving 19 + 23 = 42.
    Console.WriteLine("  Func2Lambda a + b, a = \"19\" and b = \"23\" as int: " + Evaluate(new Func2Lambda(
        Expression("a + b", ("a", "19", typeof(int)), ("b", "23", typeof(int))), expressions, (a, b) => (int)a + (int)b)));
    // Because late is true, the delegate returns a, "Late".
    Console.WriteLine("  Func3Lambda late ? a : b, late = true: " + Evaluate(new Func3Lambda(
        Expression("late ? a : b", ("late", true, null), ("a", "Late", null), ("b", "On time", null)), expressions, (late, a, b) => (bool)late ? a : b)));
    // No delegate is given. The placeholders name the parameters, in an order (Last before First)
    // that differs from the list.
    Console.WriteLine("  StringFormatLambda \"{Last}, {First}\": " + Evaluate(new StringFormatLambda(
        Expression("{Last}, {First}", ("First", "Ana", null), ("Last", "Lopez", null)), expressions)));

    var steps = new StepController { Spacing = 0.1 };
    foreach (var title in new[] { "Choose", "Confirm", "Done" })
    {
        // Each Step starts Inactive, as its State initializer sets.
        steps.Add(new Step(new StepItem { Title = title }));
    }
    // Both values are cast to StepItem, so any other type throws InvalidCastException, and a null
    // value throws NullReferenceException on reading Title.
    steps.StepChanged += (_, e) => Console.WriteLine($"Steps: moved from {((StepItem)e.OldValue).Title} to {((StepItem)e.NewValue).Title}");
    // Per Step.SetState, a step that changes to Current raises Arrived, and one that changes
    // otherwise while moving forward raises MovingForward. A step whose state does not change
    // raises nothing.
    steps.Progress = 1;
    Console.WriteLine("Steps after the move: " + string.Join(", ", steps.Select(s => $"{((StepItem)s.Item).Title} {s.State}")));

    var today = new CalendarDay { IsCurrentMonth = true, IsToday = true };
    day.BindingContext = today;
    Console.WriteLine($"Calendar day, today: {Cell(day)}");
    today.IsSingleSelection = true;
    // The context object is changed in place, without assigning a new BindingContext, before the
    // second reading.
    today.Selected = true;
    Console.WriteLine($"Calendar day, today and selected: {Cell(day)}");

    // Prints only the stored property values. No rows are painted in this program.
    Console.WriteLine($"Striped rows: {string.Join(", ", (string[])rows.ItemsSource)}; even {rows.EvenRowsBackgroundColor.ToArgbHex()}, " +
        $"odd {rows.OddRowsBackgroundColor.ToArgbHex()}, row {rows.SelectedItemPosition} {rows.SelectedItemBackgroundColor.ToArgbHex()} (painted by the Android handler)");

    // Three comma-separated entries. Only the last one adds an s pair.
    var streams = "url=https%3A%2F%2Fvideo.example%2Fwebm-high&amp;type=video%2Fwebm&amp;quality=high," +
                  "url=https%3A%2F%2Fvideo.example%2Fmp4-small&amp;type=video%2Fmp4&amp;quality=small," +
                  "url=https%3A%2F%2Fvideo.example%2Fmp4-medium&amp;type=video%2Fmp4&amp;quality=medium&amp;s=AB12";
    // The returned tuple is deconstructed by position into url, signature and signature parameter
    // name.
    var (url, signature, signatureParameter) = YoutubeStreamMapProcessor.Process(streams);
    Console.WriteLine($"Stream map on a {DeviceInfo.Idiom}: {url} (signature {signature} as \"{signatureParameter}\")");

    Console.WriteLine($"Map ({map.MapStyle}): {Region(map)}");
    // Uses the same coordinates as the first pin's Location.
    map.InitialPosition = new Location(30.2849, -97.7341);
    Console.WriteLine($"Map after InitialPosition: {Region(map)}");
    var school = (UXDivers.Mirimex.Maps.Pin)map.Pins[0];
    school.BindingContext = new Student("Ana");
    foreach (var pin in map.Pins)
    {
        Console.WriteLine($"  pin {pin.Label}, {pin.Address} at {pin.Location.Latitude}, {pin.Location.Longitude}");
    }
    // Attached before the click is raised, so it prints whatever text the school pin's content
    // holds at that moment.
    map.PinClicked += (_, pin) => Console.WriteLine($"  tapped pin {pin.Label}, its content shows {((Label)pin.PinContent).Text}");
    // Raises the click by hand, because no tap can happen without a device.
    map.RaisePinClicked(map, school);
});

// Only the top-left corner of the returned CornerRadius is printed.
static string Cell(CalendarDayLabel cell) =>
    $"text {((Label)cell).TextColor.ToArgbHex()} on {((VisualElement)cell).BackgroundColor.ToArgbHex()}, corner {Effects.GetCornerRadius(cell).TopLeft}";

static string Region(UXDivers.Mirimex.Maps.Map map) =>
    $"centre {map.VisibleRegion.Center.Latitude}, {map.VisibleRegion.Center.Longitude}, span {map.VisibleRegion.LatitudeDegrees} x {map.VisibleRegion.LongitudeDegrees} degrees";

// Each use of the template creates a new Label bound to Name. For example, "Teacher {0}" with
// Rivera gives "Teacher Rivera".
static TemplatingRule Rule<T>(string format) => new()
{
    TargetType = typeof(T),
    Template = new DataTemplate(() =>
    {
        var label = new Label();
        label.SetBinding(Label.TextProperty, new Binding("Name", stringFormat: format));
        return label;
    })
};

// Turns each (name, value, type) tuple into a Param, keeping the order. A null Type is passed
// through unchanged.
static ExpressionHolder Expression(string text, params (string Name, object Value, Type Type)[] parameters) =>
    new(text, new Collection<Param>(parameters.Select(p => new Param { Name = p.Name, Value = p.Value, Type = p.Type }).ToList()));

record Student(string Name);

record Teacher(string Name);

/// <summary>An expression as markup holds it: its text and its parameters.</summary>
class ExpressionHolder(string text, Collection<Param> parameters) : IExpressionHolder
{
    public string Expression => text;
    public Collection<Param> Parameters => parameters;
    public event EventHandler ExpressionChanged;
    /// <summary>
    /// Runs the action at once on the caller's thread instead of queueing it. A null action is
    /// ignored.
    /// </summary>
    public void Post(Action action) => action?.Invoke();
}

/// <summary>A bar chart of the caller's own: the labels of all its series, in the order first seen.</summary>
class BarChart : ChartBase
{
    /// <summary>
    /// The drawable is assigned in the constructor, so it exists before any Draw call.
    /// </summary>
    public BarChart() => Drawable = new BarChartDrawable(this);

    public List<Dictionary<string, double>> Series { get; } = new();
}

class BarChartDrawable(BarChart owner) : ChartDrawable<BarChart>(owner)
{
    protected override void OnDraw(ICanvas canvas, SemanticCanvas semanticCanvas, RectF dirtyRect)
    {
        // The SortedSet drops duplicate labels and orders them with the kit's comparer, so a label
        // that several series share is drawn once.
        var labels = new SortedSet<string>(new ChartLabelsDefaultComparer());
        foreach (var series in Owner.Series)
        {
            labels.UnionWith(series.Keys);
        }
        // Labels run left to right along the bottom edge, and each moves x on by its width plus 8.
        // At a font size of 10, "Mon" measures 3 x 10 x 0.6 = 18, so the next label starts 26
        // further right.
        var x = dirtyRect.Left;
        foreach (var label in labels)
        {
            canvas.DrawString(label, x, dirtyRect.Bottom, HorizontalAlignment.Left);
            x += canvas.GetStringSize(label, new Microsoft.Maui.Graphics.Font(Owner.LabelFontFamily), (float)Owner.LabelFontSize).Width + 8;
        }
    }
}

/// <summary>The surface the chart is drawn on: it measures text (0.6 em a character) and keeps the strings drawn.</summary>
class TextCanvas : DispatchProxy
{
    public List<string> Strings { get; } = new();

    protected override object Invoke(MethodInfo method, object[] args)
    {
        // Matching by name catches every overload. In the overloads used here, args[0] is the
        // text.
        if (method.Name == nameof(ICanvas.DrawString))
            Strings.Add((string)args[0]);
        if (method.Name == nameof(ICanvas.GetStringSize))
            return new SizeF(((string)args[0]).Length * (float)args[2] * 0.6f, (float)args[2]);
        // Any other call returns a default: a zeroed struct for value types, and null for
        // reference types and void.
        return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }
}

/// <summary>The main thread: queued work runs in order on the thread that calls Run.</summary>
sealed class MainLoop : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    /// <summary>
    /// A blocking collection lets thread-pool continuations from DispatchDelayed post while Run
    /// takes items.
    /// </summary>
    readonly BlockingCollection<Action> _queue = new();
    Thread _thread;

    /// <summary>Runs main on this thread, and the work it queues, until main has finished.</summary>
    public void Run(Func<Task> main)
    {
        // _thread is set only here, so IsDispatchRequired is true on every thread until Run
        // starts.
        _thread = Thread.CurrentThread;
        SetSynchronizationContext(this);
        var done = main();
        // Stops only when main's Task is done and the queue is empty. The 20 ms wait bounds each
        // idle pass, so a completion on another thread is noticed even if no item arrives.
        while (!done.IsCompleted || _queue.Count > 0)
        {
            if (_queue.TryTake(out var action, 20))
                action();
        }
        // Once the loop ends, rethrows any exception from main on this thread.
        done.GetAwaiter().GetResult();
    }

    /// <summary>
    /// Only Post is overridden, so Send keeps the base synchronous behaviour.
    /// </summary>
    public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;

    public bool Dispatch(Action action)
    {
        // Queues the action for the loop and always reports success.
        Post(_ => action(), null);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        // The delay runs off the loop thread. When it expires, the action is queued, so it still
        // runs on the loop thread.
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    /// <summary>
    /// Timer-based dispatch is not offered here. Any caller that asks for a timer gets
    /// NotSupportedException.
    /// </summary>
    public IDispatcherTimer CreateTimer() => throw new NotSupportedException();

    /// <summary>
    /// One dispatcher serves every thread.
    /// </summary>
    public IDispatcher GetForCurrentThread() => this;
}

/// <summary>No native view exists: the window's handler only carries its MauiContext.</summary>
sealed class ContextHandler(IMauiContext context) : IElementHandler
{
    /// <summary>
    /// PlatformView is null, and UpdateValue and Invoke do nothing, so property changes on the
    /// window go nowhere. SetMauiContext ignores its argument, and MauiContext always returns the
    /// context passed to the constructor.
    /// </summary>
    public object PlatformView => null;
    public IElement VirtualView { get; private set; }
    public IMauiContext MauiContext => context;
    public void SetMauiContext(IMauiContext mauiContext) { }
    public void SetVirtualView(IElement view) => VirtualView = view;
    public void UpdateValue(string property) { }
    public void Invoke(string command, object args = null) { }
    public void DisconnectHandler() => VirtualView = null;
}

/// <summary>The device's answers: a phone.</summary>
sealed class PhoneInfo : IDeviceInfo
{
    /// <summary>
    /// Fixed answers. Platform is Unknown, and Idiom is the value the stream-map line prints.
    /// </summary>
    public string Model => "Example";
    public string Manufacturer => "Example";
    public string Name => "Example phone";
    public string VersionString => "1.0";
    public Version Version => new(1, 0);
    public DevicePlatform Platform => DevicePlatform.Unknown;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}
