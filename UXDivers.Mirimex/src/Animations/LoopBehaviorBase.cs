namespace UXDivers.Mirimex.Animations;

/// <summary>
/// A behavior that runs an animation in a loop on the element it is attached to, while IsRunning
/// is true. Subclasses animate in Animate, watching State.IsRunning, and abort in StopAnimation.
/// </summary>
public abstract class LoopBehaviorBase : Behavior<VisualElement>
{
    public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(LoopBehaviorBase), true,
        propertyChanged: (b, o, n) => ((LoopBehaviorBase)b).UpdateRunning());

    public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }

    VisualElement _target;
    State _state;

    public class State
    {
        public bool IsRunning { get; internal set; }
    }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        _target = bindable;
        OnTargetAttached(bindable, IsRunning);
        UpdateRunning();
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        Stop();
        OnTargetDetached(bindable);
        _target = null;
        base.OnDetachingFrom(bindable);
    }

    protected virtual void OnTargetAttached(VisualElement target, bool isSetToRun)
    {
    }

    protected virtual void OnTargetDetached(VisualElement target)
    {
    }

    protected abstract Task Animate(VisualElement target, State state);

    protected abstract void StopAnimation(VisualElement target);

    /// <summary>
    /// A loop with no length would spin without animating anything.
    /// </summary>
    protected bool ShouldAnimate(uint duration) => duration > 0 && _state?.IsRunning == true;

    void UpdateRunning()
    {
        if (_target == null)
            return;

        if (IsRunning && _state == null)
        {
            _state = new State { IsRunning = true };
            Animate(_target, _state);
        }
        else if (!IsRunning)
        {
            Stop();
        }
    }

    void Stop()
    {
        if (_state == null)
            return;

        _state.IsRunning = false;
        _state = null;
        StopAnimation(_target);
    }
}
