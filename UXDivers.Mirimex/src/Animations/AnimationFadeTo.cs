/*
 * Fades an element to the Opacity value. The base class handles the target check and the delay,
 * then calls StartAnimation with the element to animate.
 */
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex.Animations;

public class AnimationFadeTo : BaseAnimation
{
    /// <summary>
    /// With the default of 1.0, an animation whose Opacity is never set fades the element to fully
    /// opaque.
    /// </summary>
    public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(BaseAnimation), 1.0);

    public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }

    public AnimationFadeTo()
    {
        LicenseVerifier.VerifyFeature(LicenseFeatures.BasicAnimations);
    }

    public override BaseAnimation ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }

    protected override Task StartAnimation(VisualElement reentrantTarget)
    {
        // A null Duration becomes 0 through ActualDuration. The value is cast to uint because
        // MAUI's FadeTo takes its length in milliseconds as a uint.
        return reentrantTarget.FadeTo(Opacity, (uint)ActualDuration, ConvertEasingType(Easing));
    }
}
