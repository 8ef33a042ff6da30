/*
 * Picks one of nine orientation and idiom values and exposes it as Value, which is recomputed on
 * every read. ProvideValue attaches the extension to the target's window, or to the app's first
 * window when the target is not a VisualElement, and returns a binding to Value. Window changes,
 * window size changes and setting any of the nine properties raise a change notice for Value, so
 * the binding reads it again. GetValue decides which set property applies.
 */
namespace UXDivers.Mirimex;

/// <summary>
/// Markup that gives a value for the window's orientation (landscape when it is wider than tall)
/// and the device idiom. It returns a binding to its own Value, which changes as the window is
/// resized or turned. The most specific value set wins: PortraitPhone over Portrait over Default.
/// A desktop without values of its own takes the tablet's.
/// </summary>
public class OnOrientationExtension<T> : BindableObject, IMarkupExtension<Binding>
{
    public static readonly BindableProperty DefaultProperty = Create(nameof(Default));
    public static readonly BindableProperty PortraitProperty = Create(nameof(Portrait));
    public static readonly BindableProperty LandscapeProperty = Create(nameof(Landscape));
    public static readonly BindableProperty PortraitPhoneProperty = Create(nameof(PortraitPhone));
    public static readonly BindableProperty LandscapePhoneProperty = Create(nameof(LandscapePhone));
    public static readonly BindableProperty PortraitTabletProperty = Create(nameof(PortraitTablet));
    public static readonly BindableProperty LandscapeTabletProperty = Create(nameof(LandscapeTablet));
    public static readonly BindableProperty PortraitDesktopProperty = Create(nameof(PortraitDesktop));
    public static readonly BindableProperty LandscapeDesktopProperty = Create(nameof(LandscapeDesktop));

    /// <summary>
    /// Every property starts at default(T). GetValue checks whether a property was set, not what
    /// its value is, so an explicitly set default(T) still wins over Default.
    /// </summary>
    static BindableProperty Create(string name) => BindableProperty.Create(name, typeof(T), typeof(OnOrientationExtension<T>), default(T),
        propertyChanged: (b, o, n) => ((OnOrientationExtension<T>)b).OnPropertyChanged(nameof(Value)));

    public T Default { get => (T)GetValue(DefaultProperty); set => SetValue(DefaultProperty, value); }
    public T Portrait { get => (T)GetValue(PortraitProperty); set => SetValue(PortraitProperty, value); }
    public T Landscape { get => (T)GetValue(LandscapeProperty); set => SetValue(LandscapeProperty, value); }
    public T PortraitPhone { get => (T)GetValue(PortraitPhoneProperty); set => SetValue(PortraitPhoneProperty, value); }
    public T LandscapePhone { get => (T)GetValue(LandscapePhoneProperty); set => SetValue(LandscapePhoneProperty, value); }
    public T PortraitTablet { get => (T)GetValue(PortraitTabletProperty); set => SetValue(PortraitTabletProperty, value); }
    public T LandscapeTablet { get => (T)GetValue(LandscapeTabletProperty); set => SetValue(LandscapeTabletProperty, value); }
    public T PortraitDesktop { get => (T)GetValue(PortraitDesktopProperty); set => SetValue(PortraitDesktopProperty, value); }
    public T LandscapeDesktop { get => (T)GetValue(LandscapeDesktopProperty); set => SetValue(LandscapeDesktopProperty, value); }

    /// <summary>
    /// The window whose size decides the orientation. It stays null until ProvideValue finds one,
    /// and null reads as portrait.
    /// </summary>
    Window _window;

    public T Value => GetValue(IsLandscape(_window), CurrentIdiom());

    internal T GetValue(bool landscape, DeviceIdiom idiom)
    {
        // Candidates are listed in order of precedence. A desktop in landscape checks
        // LandscapeDesktop, then LandscapeTablet, then Landscape. A tablet starts at its tablet
        // value. Any other idiom, not only phones, uses the phone value.
        var candidates = new List<BindableProperty>();
        if (idiom == DeviceIdiom.Desktop)
            candidates.Add(landscape ? LandscapeDesktopProperty : PortraitDesktopProperty);
        if (idiom == DeviceIdiom.Desktop || idiom == DeviceIdiom.Tablet)
            candidates.Add(landscape ? LandscapeTabletProperty : PortraitTabletProperty);
        else
            candidates.Add(landscape ? LandscapePhoneProperty : PortraitPhoneProperty);
        candidates.Add(landscape ? LandscapeProperty : PortraitProperty);

        // Default is not checked with IsSet, so when no candidate is set the result is Default's
        // value, or default(T) if Default was never set either. Example: a portrait tablet with
        // only Portrait and PortraitPhone set takes Portrait.
        var property = candidates.FirstOrDefault(IsSet) ?? DefaultProperty;
        return (T)GetValue(property);
    }

    /// <summary>
    /// A square window counts as portrait, as does a missing window.
    /// </summary>
    internal static bool IsLandscape(Window window) => window != null && window.Width > window.Height;

    static DeviceIdiom CurrentIdiom()
    {
        // Where DeviceInfo has no implementation and throws NotImplementedException, the idiom is
        // taken as Phone.
        try
        {
            return DeviceInfo.Idiom;
        }
        catch (NotImplementedException)
        {
            return DeviceIdiom.Phone;
        }
    }

    public Binding ProvideValue(IServiceProvider serviceProvider)
    {
        // The target's window is followed once it has one; until then the value is the portrait one.
        var target = (serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget)?.TargetObject;
        if (target is VisualElement element)
        {
            // Follows the target whenever its Window property changes, including a change to null.
            element.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(VisualElement.Window))
                    SetWindow(element.Window);
            };
            SetWindow(element.Window);
        }
        else
        {
            SetWindow(Application.Current?.Windows.FirstOrDefault());
        }

        return new Binding(nameof(Value), source: this);
    }

    void SetWindow(Window window)
    {
        // The previous window is unsubscribed first, so a window the target has left no longer
        // raises change notices.
        if (_window != null)
            _window.SizeChanged -= OnWindowSizeChanged;
        _window = window;
        if (_window != null)
            _window.SizeChanged += OnWindowSizeChanged;
        // Raised even when the window is unchanged, so the binding picks up the value right away.
        OnPropertyChanged(nameof(Value));
    }

    void OnWindowSizeChanged(object sender, EventArgs e) => OnPropertyChanged(nameof(Value));

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}

/// <summary>
/// Values of any type, converted when the binding sets them on the target.
/// </summary>
public class OnOrientationExtension : OnOrientationExtension<object>
{
}

/// <summary>
/// Restricts T to value types for the typed subclasses below.
/// </summary>
public class OnOrientationStructExtension<T> : OnOrientationExtension<T> where T : struct
{
}

public class OnOrientationDoubleExtension : OnOrientationStructExtension<double>
{
}

public class OnOrientationIntExtension : OnOrientationStructExtension<int>
{
}

public class OnOrientationLayoutOptionsExtension : OnOrientationStructExtension<LayoutOptions>
{
}

public class OnOrientationThicknessExtension : OnOrientationStructExtension<Thickness>
{
}

/// <summary>
/// Row definitions are written as text ("44,*,Auto"), which the grid's own converter reads.
/// </summary>
public class OnOrientationRowDefinitionsExtension : OnOrientationExtension<RowDefinitionCollection>
{
    /// <summary>
    /// Redeclared with the row converter attribute so XAML text such as "44,*,Auto" can be given
    /// for Portrait. The value is stored in the base property.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(RowDefinitionCollectionTypeConverter))]
    public new RowDefinitionCollection Portrait { get => base.Portrait; set => base.Portrait = value; }

    [System.ComponentModel.TypeConverter(typeof(RowDefinitionCollectionTypeConverter))]
    public new RowDefinitionCollection Landscape { get => base.Landscape; set => base.Landscape = value; }
}
