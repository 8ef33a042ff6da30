/*
 * Checks the kit rules the app's screens use: NegateBooleanConverter, the orientation markup
 * extension and the licence notice. Open builds a MAUI app window with a Mirimex-configured
 * context, an inline dispatcher and a handler that only carries that context, so kit code runs as
 * in a real window. The licence test clears the dialog's private static fields through reflection
 * before it starts, and captures Console output, which it restores in a finally block.
 */
using System.Globalization;
using System.Reflection;
using UXDivers.Mirimex;
using UXDivers.Mirimex.Licensing;

namespace MellaLio.Mobile.Tests;

/// <summary>
/// The kit rules the app's screens rest on: its converter, the orientation choice, and the licence
/// notice (raised, throttled, first message kept), in an app window as a platform opens one.
/// </summary>
[Collection("Device")]
public class KitTests
{
    private sealed class Inline : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => false;
        public bool Dispatch(Action action) { action(); return true; }
        /// <summary>
        /// Delayed actions are refused and never run.
        /// </summary>
        public bool DispatchDelayed(TimeSpan delay, Action action) => false;
        public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
        public IDispatcher GetForCurrentThread() => this;
    }

    private sealed class Handler(IMauiContext context) : IElementHandler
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

    /// <summary>
    /// The dispatcher must be installed before the window is created so dispatched work runs
    /// inline.
    /// </summary>
    private static Window Open(ContentPage page)
    {
        DispatcherProvider.SetCurrent(new Inline());
        var context = new MauiContext(MauiApp.CreateBuilder().UseMirimex().Build().Services);
        var window = (Window)((IApplication)new Application { MainPage = page }).CreateWindow(new ActivationState(context));
        window.Handler = new Handler(context);
        return window;
    }

    [Fact]
    public void NegateBooleanConverter_FlipsBothWays_AndTreatsNullAsFalse()
    {
        var converter = new NegateBooleanConverter();
        var culture = CultureInfo.InvariantCulture;
        // True becomes false, false becomes true, null is treated as false and so becomes true,
        // and ConvertBack flips true to false.
        Assert.Equal(new object[] { false, true, true, false },
            new[] { converter.Convert(true, typeof(bool), null, culture), converter.Convert(false, typeof(bool), null, culture),
                    converter.Convert(null, typeof(bool), null, culture), converter.ConvertBack(true, typeof(bool), null, culture) });
    }

    [Fact]
    public void OnOrientation_TakesTheMostSpecificValue_AndFollowsTheWindow()
    {
        var label = new Label();
        var window = Open(new ContentPage { Content = label });
        ((IWindow)window).FrameChanged(new Rect(0, 0, 400, 800));
        var extension = new OnOrientationDoubleExtension { PortraitPhone = 14, LandscapeTablet = 28, Landscape = 20, Default = 10 };
        // The extension gives a binding that follows the window's orientation; Target supplies the
        // label as the object it is provided for.
        label.SetBinding(Label.FontSizeProperty, ((IMarkupExtension<Binding>)extension).ProvideValue(new Target(label)));

        Assert.Equal(14, label.FontSize);
        ((IWindow)window).FrameChanged(new Rect(0, 0, 800, 400));
        // After the frame turns landscape the label takes the plain Landscape value, not
        // LandscapeTablet.
        Assert.Equal(20, label.FontSize);
        // Tablet landscape takes LandscapeTablet; tablet portrait has no matching value and falls
        // back to Default; desktop landscape here also gets the LandscapeTablet value.
        Assert.Equal((28d, 10d, 28d), (extension.GetValue(true, DeviceIdiom.Tablet), extension.GetValue(false, DeviceIdiom.Tablet), extension.GetValue(true, DeviceIdiom.Desktop)));
    }

    private sealed class Target(object target) : IServiceProvider, IProvideValueTarget
    {
        /// <summary>
        /// Only IProvideValueTarget is served; any other service request gets null.
        /// </summary>
        public object GetService(Type type) => type == typeof(IProvideValueTarget) ? this : null;
        public object TargetObject => target;
        public object TargetProperty => null;
    }

    [Fact]
    public void LicenceNotice_ShowsFirst_IsThrottledForTwoMinutes_AndKeepsTheFirstHeldMessage()
    {
        Open(new ContentPage());
        var dialog = typeof(LicenseInfoDialog);
        // The dialog keeps its instance and messages in static fields, so they are cleared for a
        // first show regardless of earlier tests.
        foreach (var field in new[] { "_instance", "_message", "_consoleMessage" })
            dialog.GetField(field, BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, null);
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        // Keeps the console lines that carry the licence prefix and strips its 19 characters,
        // leaving each shown message.
        List<string> Shown() => output.ToString().Split('\n').Where(l => l.StartsWith("[MIRIMEX LICENSE]: ")).Select(l => l[19..].Trim()).ToList();
        try
        {
            // The first error is shown at once.
            LicenseInfoDialog.RaiseError("first");
            Assert.Equal(["first"], Shown());

            // Within two minutes each call shows with a 1 in 499 chance only.
            for (var i = 0; i < 10; i++)
                LicenseInfoDialog.RaiseError("held " + i);
            // Within the throttle window at most one of the ten held calls may have been shown.
            Assert.True(Shown().Count <= 2);

            // Only when no held message was shown can the kept message be checked.
            if (Shown().Count == 1)
            {
                // Setting the instance's timestamp three minutes back ends the two-minute
                // throttle.
                dialog.GetField("_timestamp", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(LicenseInfoDialog.Instance, DateTime.Now.AddMinutes(-3));
                LicenseInfoDialog.RaiseError("late");
                // The late call shows the first message held, "held 0", rather than its own.
                Assert.Equal(["first", "held 0"], Shown());
            }
        }
        finally
        {
            Console.SetOut(console);
        }
    }
}
