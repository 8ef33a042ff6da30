using System.Collections.ObjectModel;

namespace UXDivers.Mirimex.Animations;

public enum AnimationExecutionMode
{
    Sequential,
    Parallel
}

/// <summary>
/// Runs the animations it holds on its target, one after another (Sequential) or all at once
/// (Parallel). Steps without their own Duration or Easing take DefaultDuration and DefaultEasing.
/// </summary>
[ContentProperty(nameof(Animations))]
public class AnimationStoryboard : BaseAnimation
{
    public static readonly BindableProperty ExecutionModeProperty = BindableProperty.Create(nameof(ExecutionMode), typeof(AnimationExecutionMode), typeof(AnimationStoryboard), AnimationExecutionMode.Sequential);

    public static readonly BindableProperty DefaultDurationProperty = BindableProperty.Create(nameof(DefaultDuration), typeof(int?), typeof(AnimationStoryboard));

    public static readonly BindableProperty DefaultEasingProperty = BindableProperty.Create(nameof(DefaultEasing), typeof(EasingType), typeof(AnimationStoryboard), EasingType.Default);

    public AnimationExecutionMode ExecutionMode { get => (AnimationExecutionMode)GetValue(ExecutionModeProperty); set => SetValue(ExecutionModeProperty, value); }

    public int? DefaultDuration { get => (int?)GetValue(DefaultDurationProperty); set => SetValue(DefaultDurationProperty, value); }

    public EasingType DefaultEasing { get => (EasingType)GetValue(DefaultEasingProperty); set => SetValue(DefaultEasingProperty, value); }

    public Collection<BaseAnimation> Animations { get; } = new Collection<BaseAnimation>();

    protected override Task StartAnimation(VisualElement reentrantTarget)
    {
        // In sequence, each step waits for the delays and durations of the steps before it, so all
        // steps can start together.
        var required = 0;
        var tasks = new List<Task>();
        foreach (var animation in Animations)
        {
            if (animation.Duration == null)
                animation.Duration = DefaultDuration;
            if (animation.Easing == EasingType.Default)
                animation.Easing = DefaultEasing;

            animation.RequiredDelayForSequentialExecution = ExecutionMode == AnimationExecutionMode.Sequential ? required : 0;
            required = animation.ActualDelay + animation.ActualDuration;
            tasks.Add(animation.ReentrantStart(animation.Target ?? reentrantTarget));
        }

        return Task.WhenAll(tasks);
    }

    public override BaseAnimation ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
