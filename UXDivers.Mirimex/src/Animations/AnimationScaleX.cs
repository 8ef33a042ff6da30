/*
 * Scales an element horizontally to the Scale factor. Delay, duration and easing are resolved by
 * BaseAnimation.
 */
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex.Animations;

public class AnimationScaleX : BaseAnimation
{
    /// <summary>
    /// The default is 0, so if Scale is never set the element collapses to zero width.
    /// </summary>
    public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(BaseAnimation), (double)0);

    public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }

    public AnimationScaleX()
    {
        LicenseVerifier.VerifyFeature(LicenseFeatures.BasicAnimations);
    }

    public override BaseAnimation ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }

    protected override Task StartAnimation(VisualElement reentrantTarget)
    {
        // Only ScaleX changes here. Any vertical scale already on the element stays as it is.
        return reentrantTarget.ScaleXTo(Scale, (uint)ActualDuration, ConvertEasingType(Easing));
    }
}
