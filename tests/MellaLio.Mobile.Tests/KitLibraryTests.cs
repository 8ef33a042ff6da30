/*
 * Exercises the UXDivers Mirimex kit directly: data templating rules, expression lambdas, step
 * controller states, chart drawing events, stream map choice, calendar day styling, map pins and
 * animations. Every test that builds kit views first calls Host, which installs an inline
 * dispatcher and builds a MAUI window with a handler carrying a Mirimex-configured MauiContext,
 * because the kit parts need that window and context. A DispatchProxy canvas and a fake device
 * info stand in for platform services. The stream map test swaps the static DeviceInfo.Current and
 * restores it in a finally block so later tests see the real one.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Maps;
using UXDivers.Mirimex;
using UXDivers.Mirimex.Animations;
using UXDivers.Mirimex.Charts;
using MirimexMap = UXDivers.Mirimex.Maps.Map;
using MirimexPin = UXDivers.Mirimex.Maps.Pin;

namespace MellaLio.Mobile.Tests;

/// <summary>
/// The kit's own parts as a library caller uses them (examples/KitExample): the rules they rest on.
/// Each test opens a page in an app window, as a platform would, before it makes kit parts: their
/// licence notice needs the window, animations its animation manager, the DataPresenter its loading.
/// </summary>
[Collection("Device")]
public class KitLibraryTests
{
    /// <summary>
    /// Pupil derives from Student so the tests can check that a rule for Student does not match a
    /// Pupil.
    /// </summary>
    private record Student(string Name);

    private record Pupil(string Name) : Student(Name);

    /// <summary>
    /// The dispatcher must be set before the page and window are created, so that kit code run
    /// during creation dispatches inline on the test thread.
    /// </summary>
    private static ContentPage Host(View content)
    {
        DispatcherProvider.SetCurrent(new InlineDispatcher());
        var page = new ContentPage { Content = content };
        var context = new MauiContext(MauiApp.CreateBuilder().UseMirimex().Build().Services);
        // CreateWindow through IApplication builds the window as a platform would, with the page
        // as its content.
        var window = (Window)((IApplication)new Application { MainPage = page }).CreateWindow(new ActivationState(context));
        // The handler carries only the MauiContext, so kit code that resolves services from the
        // window's handler finds the built services.
        window.Handler = new ContextHandler(context);
        return page;
    }

    private static DataTemplate Text(string text) => new(() => new Label { Text = text });

    /// <summary>
    /// Returns null when the presenter shows nothing or shows something other than a Label.
    /// </summary>
    private static string Shown(DataPresenter presenter) => (presenter.Content as Label)?.Text;

    [Fact]
    public void DataPresenter_UsesTheClosestRuleForTheExactType_UnlessGivenATemplate()
    {
        var layout = new VerticalStackLayout();
        var page = Host(layout);
        var presenter = new DataPresenter();
        layout.Add(presenter);
        DataPresenter.GetTemplatingRules(page).Add(new TemplatingRule { TargetType = typeof(Student), Template = Text("page") });
        // A rule is added on both the page and the layout for the same type; the presenter sits in
        // the layout, so the layout's rule is the closer one.
        DataPresenter.GetTemplatingRules(layout).Add(new TemplatingRule { TargetType = typeof(Student), Template = Text("layout") });

        presenter.Data = new Student("Ana");
        Assert.Equal("layout", Shown(presenter));
        // The template's content gets the data as its BindingContext.
        Assert.Equal(presenter.Data, presenter.Content.BindingContext);

        presenter.Data = new Pupil("Ben");
        // Rules match the exact type only, so a Pupil finds no Student rule and the presenter is
        // left empty.
        Assert.Null(presenter.Content);

        // An explicit DataTemplate takes precedence over the templating rules.
        presenter.DataTemplate = Text("given");
        Assert.Equal("given", Shown(presenter));
    }

    /// <summary>
    /// Minimal expression holder: Post runs the action at once, and ExpressionChanged is never
    /// raised.
    /// </summary>
    private class Holder(string expression, params Param[] parameters) : IExpressionHolder
    {
        public string Expression => expression;
        public Collection<Param> Parameters { get; } = new(parameters);
        public event EventHandler ExpressionChanged;
        public void Post(Action action) => action?.Invoke();
    }

    private static Param P(object value, Type type = null, string name = null) => new() { Value = value, Type = type, Name = name };

    /// <summary>
    /// A lambda must be compiled before Invoke; the converter provider turns each parameter's value
    /// into its declared Type.
    /// </summary>
    private static object Run(ILambda lambda)
    {
        lambda.Compile();
        return lambda.Invoke(new XamlValueConverterProvider());
    }

    [Fact]
    public void Lambdas_PassTheirParametersInOrderAndConverted_AndAFailureGivesNull()
    {
        Host(new Label());
        var at = new ExpressionContextProvider("Test", null);
        // "19" is converted to int through its Type, then 19 + 23 gives 42.
        Assert.Equal(42, Run(new Func2Lambda(new Holder("a + b", P("19", typeof(int)), P(23)), at, (a, b) => (int)a + (int)b)));
        Assert.Equal("b", Run(new Func3Lambda(new Holder("c ? b : a", P("a"), P("b"), P(true)), at, (a, b, c) => (bool)c ? b : a)));
        // A lambda whose expression has no parameter to read fails and returns null rather than
        // throwing.
        Assert.Null(Run(new FuncLambda(new Holder("x"), at, x => x)));
        // An unset parameter value also gives null.
        Assert.Null(Run(new FuncLambda(new Holder("x", P(ExpressionBase.UnsetValue, typeof(int))), at, x => x)));

        // Named placeholders are filled by parameter Name, whatever the order of the parameters.
        Assert.Equal("Lopez, Ana", Run(new StringFormatLambda(new Holder("{Last}, {First}", P("Ana", name: "First"), P("Lopez", name: "Last")), at)));
        // {First} must not match the start of {FirstName}, so each name is replaced only as a
        // whole.
        Assert.Equal("Ana Ana Maria", Run(new StringFormatLambda(new Holder("{First} {FirstName}", P("Ana", name: "First"), P("Ana Maria", name: "FirstName")), at)));
        // Doubled braces escape to literal braces and are not treated as a placeholder.
        Assert.Equal("{First} Ana", Run(new StringFormatLambda(new Holder("{{First}} {First}", P("Ana", name: "First")), at)));
        // Numeric placeholders take parameters by position: {1} is the second value, 2, and {0}
        // the first, 1.
        Assert.Equal("2-1", Run(new StringFormatLambda(new Holder("{1}-{0}", P(1, name: "a"), P(2, name: "b")), at)));
        // A format mixing numeric and named placeholders does not compile, so IsCompiled stays
        // false.
        var mixed = new StringFormatLambda(new Holder("{0} {First}", P("Ana", name: "First")), at);
        mixed.Compile();
        Assert.False(mixed.IsCompiled);
    }

    [Fact]
    public void StepController_SetsEveryStepBetweenTheOldAndNewIndex_AndTellsEachStepItem()
    {
        Host(new Label());
        var events = new List<string>();
        // Spacing and StrokeThreshold set where each step sits on the track and how far ahead of
        // it a step becomes current.
        var steps = new StepController { Spacing = 0.1, StrokeThreshold = 0.05 };
        foreach (var title in new[] { "A", "B", "C" })
        {
            var item = new StepItem { Title = title };
            item.Arrived += (_, _) => events.Add(title + " arrived");
            item.MovingForward += (_, _) => events.Add(title + " passed");
            item.MovingBackwards += (_, _) => events.Add(title + " left");
            steps.Add(new Step(item));
        }
        string States() => string.Join(" ", steps.Select(s => s.State));
        object changed = null;
        // StepChanged reports the new step's item, whose title is kept to check which step became
        // current.
        steps.StepChanged += (_, e) => changed = ((StepItem)e.NewValue).Title;

        events.Clear();
        // Jumping from the start to 2 marks every step passed as Active and the last as Current;
        // the steps passed raise MovingForward and the reached one Arrived.
        steps.Progress = 2;
        Assert.Equal(("Active Active Current", "C"), (States(), changed));
        Assert.Equal(["A passed", "B passed", "C arrived"], events);

        events.Clear();
        // Moving back to 0.5 makes A current and both later steps Inactive, each raising
        // MovingBackwards.
        steps.Progress = 0.5;
        Assert.Equal("Current Inactive Inactive", States());
        Assert.Equal(["A arrived", "B left", "C left"], events);

        // C starts at 0.733 of the track; within the stroke's lead-in (0.05) before it, C is already current.
        steps.Progress = 1.3;
        Assert.Equal(1, steps.Index);
        steps.Progress = 1.4;
        Assert.Equal(2, steps.Index);

        // Removing the current last step makes B current and raises StepChanged with B.
        steps.RemoveAt(2);
        Assert.Equal(("Active Current", "B"), (States(), changed));
    }

    private class Chart : ChartBase
    {
        /// <summary>
        /// The chart uses Bars as its drawable, so drawing events can be recorded.
        /// </summary>
        public Chart() => Drawable = new Bars(this);
    }

    private class Bars : ChartDrawable<Chart>
    {
        public Bars(Chart owner) : base(owner)
        {
            StartedDrawingEvent += (_, _) => Events.Add("started");
            FinishedDrawingEvent += (_, _) => Events.Add("finished");
        }

        public List<string> Events { get; } = new();

        /// <summary>
        /// Drawing only calls VerifyStartedOrFinished, which raises the start and finish events
        /// from the chart's AnimationProgress.
        /// </summary>
        protected override void OnDraw(ICanvas canvas, SemanticCanvas semanticCanvas, RectF dirtyRect) => VerifyStartedOrFinished();
    }

    /// <summary>A canvas that measures text and draws nothing.</summary>
    private class Canvas : DispatchProxy
    {
        /// <summary>
        /// Every canvas call returns a default value for value types and null otherwise, so any
        /// ICanvas member can be called and draws nothing.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args) =>
            method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }

    [Fact]
    public void Charts_KeepLabelsInTheOrderFirstSeen_AndSignalAnAnimationRunOnce()
    {
        Host(new Label());
        // The comparer orders labels by when they were first seen, not alphabetically.
        var labels = new SortedSet<string>(new ChartLabelsDefaultComparer()) { "Tue", "Mon", "Wed" };
        // Labels already present keep their place and only new ones such as "Thu" are added at the
        // end.
        labels.UnionWith(["Mon", "Thu", "Tue"]);
        Assert.Equal(["Tue", "Mon", "Wed", "Thu"], labels);

        var chart = new Chart();
        var bars = (Bars)chart.Drawable;
        var canvas = DispatchProxy.Create<ICanvas, Canvas>();
        // Progress 0.2 starts a run, 1.0 finishes it, and falling back to 0.3 starts a new run,
        // giving three events in all.
        foreach (var progress in new[] { 0.2, 0.6, 1.0, 0.3 })
        {
            chart.AnimationProgress = progress;
            bars.Draw(canvas, new RectF(0, 0, 100, 100));
        }
        Assert.Equal(["started", "finished", "started"], bars.Events);
    }

    [Fact]
    public void YoutubeStreamMap_PrefersMp4_ThenTheQualityForTheIdiom_AndOnlyEntriesWithAUrl()
    {
        // Each comma-separated entry holds URL-encoded key=value pairs joined by "&amp;"; the last
        // entry has no url.
        var streams = "url=u%2Fwebm&amp;type=video%2Fwebm&amp;quality=medium,url=u%2Fhigh&amp;type=video%2Fmp4&amp;quality=high&amp;s=S1&amp;sp=sig," +
                      "url=u%2Fmedium&amp;type=video%2Fmp4&amp;quality=medium&amp;s=S2,type=video%2Fmp4&amp;quality=small";
        var device = DeviceInfo.Current;
        // DeviceInfo.SetCurrent is not public, so it is called through reflection to install a
        // fake device.
        var setDevice = typeof(DeviceInfo).GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic)!;
        try
        {
            setDevice.Invoke(null, [new Handset(DeviceIdiom.Phone)]);
            // On a phone the medium mp4 entry is chosen; with no sp key the signature parameter
            // name is "signature".
            Assert.Equal(("u/medium", "S2", "signature"), YoutubeStreamMapProcessor.Process(streams));
            setDevice.Invoke(null, [new Handset(DeviceIdiom.Tablet)]);
            // On a tablet the high-quality mp4 entry is chosen, with its own sp value.
            Assert.Equal(("u/high", "S1", "sig"), YoutubeStreamMapProcessor.Process(streams));
            // With no mp4 entry the webm one is still used, and an empty s gives null signature
            // and parameter name.
            Assert.Equal(("u/webm", null, null), YoutubeStreamMapProcessor.Process("url=u%2Fwebm&amp;type=video%2Fwebm&amp;s="));
            // An entry without a url is skipped, so nothing is found and all three values are
            // null.
            Assert.Equal((null, null, null), YoutubeStreamMapProcessor.Process("type=video%2Fmp4&amp;quality=high"));
        }
        finally
        {
            setDevice.Invoke(null, [device]);
        }
    }

    /// <summary>
    /// Fake device info with fixed empty values, where only the idiom changes between cases.
    /// </summary>
    private class Handset(DeviceIdiom idiom) : IDeviceInfo
    {
        public string Model => "";
        public string Manufacturer => "";
        public string Name => "";
        public string VersionString => "";
        public Version Version => new();
        public DevicePlatform Platform => DevicePlatform.Unknown;
        public DeviceIdiom Idiom => idiom;
        public DeviceType DeviceType => DeviceType.Virtual;
    }

    [Fact]
    public void CalendarDayLabel_ShowsTheFirstStateWithAColour_AndLetsGoOfTheDayWhenRemoved()
    {
        var layout = new VerticalStackLayout();
        Host(layout);
        // Each state has its own colours and corner radius; the plain values apply when no state
        // sets one.
        var cell = new CalendarDayLabel
        {
            TextColor = Colors.Black, TodayTextColor = Colors.White, SelectedDateTextColor = Colors.Red, DisabledDateTextColor = Colors.Gray,
            BackgroundColor = Colors.White, TodayBackgroundColor = Colors.Blue, StartRangeBackgroundColor = Colors.Green,
            CornerRadius = 1, TodayCornerRadius = 2, SingleSelectionCornerRadius = 3, StartRangeCornerRadius = 4
        };
        layout.Add(cell);
        var day = new CalendarDay { IsCurrentMonth = true, IsToday = true };
        cell.BindingContext = day;
        (Color, Color, double) Look() => (((Label)cell).TextColor, ((VisualElement)cell).BackgroundColor, Effects.GetCornerRadius(cell).TopLeft);

        // A today cell uses the today text colour, background and corner radius.
        Assert.Equal((Colors.White, Colors.Blue, 2), Look());
        day.Selected = true;
        day.IsSingleSelection = true;
        // Selection overrides the text colour and single selection the radius, while the
        // background stays the today one.
        Assert.Equal((Colors.Red, Colors.Blue, 3), Look());
        day.IsSingleSelection = false;
        day.IsRangeStart = true;
        // Range start overrides the background and radius.
        Assert.Equal((Colors.Red, Colors.Green, 4), Look());
        day.IsDisabled = true;
        // Disabled sets the text colour to gray; the radius falls back to the plain value 1 and
        // the background stays the range-start green.
        Assert.Equal((Colors.Gray, Colors.Green, 1), Look());

        // Once the cell leaves the layout it stops following the day's changes, so its look stays
        // as it was.
        layout.Remove(cell);
        day.IsDisabled = false;
        Assert.Equal((Colors.Gray, Colors.Green, 1), Look());
    }

    [Fact]
    public void Map_MovesToItsInitialPosition_AndPinsHandTheirDataOn()
    {
        Host(new Label());
        // The constructor's span sets the visible region at once.
        var map = new MirimexMap(new MapSpan(new Location(30, -97), 0.5, 0.5));
        Assert.Equal((30, 0.5), (map.VisibleRegion.Center.Latitude, map.VisibleRegion.LatitudeDegrees));
        map.InitialPosition = new Location(31, -98);
        // Setting InitialPosition moves the map to that location with a 0.1 degree span, and
        // clearing it afterwards does not move it back.
        map.InitialPosition = null;
        Assert.Equal((31, -98, 0.1, 0.1), (map.VisibleRegion.Center.Latitude, map.VisibleRegion.Center.Longitude, map.VisibleRegion.LatitudeDegrees, map.VisibleRegion.LongitudeDegrees));

        var pin = new MirimexPin { BindingContext = "school" };
        pin.PinContent = new Label();
        // Pin content takes the pin's BindingContext when it is assigned.
        Assert.Equal("school", pin.PinContent.BindingContext);
        pin.BindingContext = null;
        // Clearing the pin's context later does not clear the content's.
        Assert.Equal("school", pin.PinContent.BindingContext);

        var clicks = new List<string>();
        map.PinClicked += (_, p) => clicks.Add("event " + (p == pin));
        map.PinClickedCommand = new Command<MirimexPin>(p => clicks.Add("command " + (p == pin)));
        // One pin click raises the PinClicked event first and then runs PinClickedCommand, both
        // with the clicked pin.
        map.RaisePinClicked(map, pin);
        Assert.Equal(["event True", "command True"], clicks);
    }

    [Fact]
    public async Task Animations_EndAtTheirValue_KeepTheOtherAxis_AndNeedAnElement()
    {
        var box = new BoxView { Opacity = 0.2, TranslationX = 5, TranslationY = 7 };
        var other = new BoxView();
        Host(new VerticalStackLayout { box, other });

        // Each animation ends at its target value, and translating Y leaves the earlier X
        // translation in place.
        await new AnimationTranslateX { Target = box, TranslateX = 40, Duration = 20 }.Start();
        await new AnimationTranslateY { Target = box, TranslateY = -5, Duration = 20 }.Start();
        // FadeTo without a given opacity ends at full opacity, 1.
        await new AnimationFadeTo { Target = box, Duration = 20 }.Start();
        Assert.Equal((40, -5, 1), (box.TranslationX, box.TranslationY, box.Opacity));

        // The element passed to Execute is animated instead of the Target, so other reaches scale
        // 3 while box stays at 1.
        await ((IAnimatedAction)new AnimationScaleTo { Target = box, Scale = 3, Duration = 20 }).Execute(other);
        Assert.Equal((1, 3), (box.Scale, other.Scale));

        // An animation with no Target throws ArgumentNullException when started.
        await Assert.ThrowsAsync<ArgumentNullException>(() => new AnimationRotateTo { Rotation = 90 }.Start());
    }

    private class InlineDispatcher : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => false;

        /// <summary>
        /// Runs the action synchronously on the calling thread and reports it as dispatched.
        /// </summary>
        public bool Dispatch(Action action)
        {
            action();
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            // Delayed actions run on the thread pool after the delay, not on the test thread.
            Task.Delay(delay).ContinueWith(_ => action());
            return true;
        }

        /// <summary>
        /// Timers are not supported; any kit code that asks for one throws.
        /// </summary>
        public IDispatcherTimer CreateTimer() => throw new NotSupportedException();

        public IDispatcher GetForCurrentThread() => this;
    }

    /// <summary>No native view: the window's handler only carries its MauiContext.</summary>
    private class ContextHandler(IMauiContext context) : IElementHandler
    {
        public object PlatformView => null;
        public IElement VirtualView { get; private set; }
        public IMauiContext MauiContext => context;
        public void SetMauiContext(IMauiContext mauiContext) { }
        public void SetVirtualView(IElement view) => VirtualView = view;
        public void UpdateValue(string property) { }
        public void Invoke(string command, object args = null) { }
        public void DisconnectHandler() => VirtualView = null;
    }
}
