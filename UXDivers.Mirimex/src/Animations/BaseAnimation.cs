/*
 * Provides the shared base for the animation types. It holds the bindable Target, Delay, Duration
 * and Easing settings and the start logic the subclasses reuse. Start and ReentrantStart check for
 * an element, wait ActualDelay milliseconds, and then await the subclass's StartAnimation override
 * with that element. As a XAML markup extension it returns the configured instance. Through
 * IAnimatedAction it can run against its own Target or against an element the caller supplies.
 */
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex.Animations;

public abstract class BaseAnimation : BindableObject, IMarkupExtension<BaseAnimation>, IAnimatedAction
{
    public static readonly BindableProperty DelayProperty = BindableProperty.Create(nameof(Delay), typeof(int?), typeof(BaseAnimation));

    public static readonly BindableProperty TargetProperty = BindableProperty.Create(nameof(Target), typeof(VisualElement), typeof(BaseAnimation));

    public static readonly BindableProperty DurationProperty = BindableProperty.Create(nameof(Duration), typeof(int?), typeof(BaseAnimation));

    public static readonly BindableProperty EasingProperty = BindableProperty.Create(nameof(Easing), typeof(EasingType), typeof(BaseAnimation), EasingType.Default);

    public int? Delay { get => (int?)GetValue(DelayProperty); set => SetValue(DelayProperty, value); }

    public VisualElement Target { get => (VisualElement)GetValue(TargetProperty); set => SetValue(TargetProperty, value); }

    public int? Duration { get => (int?)GetValue(DurationProperty); set => SetValue(DurationProperty, value); }

    public EasingType Easing { get => (EasingType)GetValue(EasingProperty); set => SetValue(EasingProperty, value); }

    /// <summary>
    /// RequiredDelayForSequentialExecution is added to the user's delay. For example, a Delay of
    /// 200 plus an extra 300 gives a 500 ms wait, while a null Delay with no extra gives 0.
    /// </summary>
    internal int ActualDelay => (Delay ?? 0) + RequiredDelayForSequentialExecution;

    internal int ActualDuration => (Duration ?? 0);
    internal int RequiredDelayForSequentialExecution { get; set; }

    public BaseAnimation()
    {
        LicenseVerifier.VerifyFeature(LicenseFeatures.BasicAnimations);
    }

    public abstract BaseAnimation ProvideValue(IServiceProvider serviceProvider);

    [System.Obsolete("This method is obsolete. Please use StartAnimation(VisualElement reentrantTarget) instead.")]
    protected virtual Task StartAnimation()
    {
        return Task.CompletedTask;
    }

    protected virtual Task StartAnimation(VisualElement reentrantTarget)
    {
        return Task.CompletedTask;
    }

    public async Task Start()
    {
        // The exact-type comparison exempts only AnimationStoryboard itself from needing a Target.
        // Any other type, including a subclass of AnimationStoryboard, throws when Target is null.
        if (Target == null && this.GetType() != typeof(AnimationStoryboard))
        {
            throw new ArgumentNullException(nameof(Target));
        }

        // A total of zero or less skips the wait entirely. Task.Delay(-1) would wait forever, and
        // any value below -1 would throw.
        if (ActualDelay > 0)
        {
            await Task.Delay(ActualDelay);
        }

        await StartAnimation(Target);
    }

    /// <summary>
    /// Follows the same flow as Start, but the caller supplies the element, so one configured
    /// animation can be run on different elements.
    /// </summary>
    public async Task ReentrantStart(VisualElement currentTarget)
    {
        if (currentTarget == null && this.GetType() != typeof(AnimationStoryboard))
        {
            throw new ArgumentNullException(nameof(Target));
        }

        if (ActualDelay > 0)
        {
            await Task.Delay(ActualDelay);
        }

        await StartAnimation(currentTarget);
    }

    protected Easing ConvertEasingType(EasingType type)
    {
        return type.ToMauiEasing();
    }

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
    {
        return ProvideValue(serviceProvider);
    }

    /// <summary>
    /// Execute without an argument animates the bound Target. The overload below passes its
    /// argument to ReentrantStart.
    /// </summary>
    Task IAnimatedAction.Execute()
    {
        return Start();
    }

    Task IAnimatedAction.Execute(VisualElement target)
    {
        return ReentrantStart(target);
    }
}
