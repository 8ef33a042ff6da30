/*
 * Bindable step data with one-way Title and Icon properties and three events that callers in the
 * same assembly raise through the internal Raise methods.
 */
namespace UXDivers.Mirimex;

class StepItem : BindableObject
{
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(StepItem), default(string), BindingMode.OneWay);
    public static readonly BindableProperty IconProperty =
        BindableProperty.Create(nameof(Icon), typeof(string), typeof(StepItem), default(string), BindingMode.OneWay);

    /// <summary>
    /// Each event carries EventArgs.Empty; when it fires is decided by whoever calls the matching
    /// Raise method.
    /// </summary>
    public event EventHandler? Arrived;
    public event EventHandler? MovingForward;
    public event EventHandler? MovingBackwards;

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Icon
    {
        get => (string)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    internal void RaiseArrived()
    {
        Arrived?.Invoke(this, EventArgs.Empty);
    }

    internal void RaiseMovingForward()
    {
        MovingForward?.Invoke(this, EventArgs.Empty);
    }

    internal void RaiseMovingBackwards()
    {
        MovingBackwards?.Invoke(this, EventArgs.Empty);
    }
}
