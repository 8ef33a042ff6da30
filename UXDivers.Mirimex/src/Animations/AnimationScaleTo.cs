/*
 * Scales an element uniformly to the Scale factor. Delay, duration and easing are resolved by
 * BaseAnimation before the scale runs.
 */
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex.Animations;

public class AnimationScaleTo : BaseAnimation
{
    /// <summary>
    /// The default is 0, so if Scale is never set the element shrinks to zero size. Set 1 to return
    /// it to normal size.
    /// </summary>
    public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(BaseAnimation), (double)0);

    public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }

    public AnimationScaleTo()
    {
        LicenseVerifier.VerifyFeature(LicenseFeatures.BasicAnimations);
    }

    public override BaseAnimation ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }

    protected override Task StartAnimation(VisualElement reentrantTarget)
    {
        // ScaleTo changes the uniform Scale property, which affects both axes together.
        return reentrantTarget.ScaleTo(Scale, (uint)ActualDuration, ConvertEasingType(Easing));
    }
}
