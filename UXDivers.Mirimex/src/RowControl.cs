/*
 * Lays views out in a horizontal row and turns a tap anywhere on it into a command call. The
 * constructor adds a TapGestureRecognizer whose Command and CommandParameter are bound to the
 * row's own properties, so later changes to either reach the recognizer. ControlWidth and
 * ControlHeight are copied into WidthRequest and HeightRequest each time they change.
 */
using System.Windows.Input;

namespace UXDivers.Mirimex;

/// <summary>
/// A row of views (RowControlContent, each property element adds one) that runs Command with
/// CommandParameter when tapped. ControlWidth and ControlHeight size the row.
/// </summary>
[ContentProperty(nameof(RowControlContent))]
public class RowControl : HorizontalStackLayout
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(RowControl));

    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(RowControl));

    /// <summary>
    /// The -1 default is never copied, since the callback fires only on a change. Setting -1 later
    /// puts WidthRequest back to -1, MAUI's unset value.
    /// </summary>
    public static readonly BindableProperty ControlWidthProperty = BindableProperty.Create(nameof(ControlWidth), typeof(double), typeof(RowControl), -1d,
        propertyChanged: (b, o, n) => ((RowControl)b).WidthRequest = (double)n);

    public static readonly BindableProperty ControlHeightProperty = BindableProperty.Create(nameof(ControlHeight), typeof(double), typeof(RowControl), -1d,
        propertyChanged: (b, o, n) => ((RowControl)b).HeightRequest = (double)n);

    public RowControl()
    {
        var tap = new TapGestureRecognizer();
        // With source: this, the bindings read the row itself rather than its BindingContext, so a
        // new context leaves them intact.
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(nameof(CommandParameter), source: this));
        GestureRecognizers.Add(tap);
    }

    /// <summary>
    /// Returns the layout's own Children, so each view added through the content property goes
    /// straight into the row.
    /// </summary>
    public IList<IView> RowControlContent => Children;

    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

    public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    public double ControlWidth { get => (double)GetValue(ControlWidthProperty); set => SetValue(ControlWidthProperty, value); }

    public double ControlHeight { get => (double)GetValue(ControlHeightProperty); set => SetValue(ControlHeightProperty, value); }
}
