/*
 * Rotates an element around its Y axis to the absolute angle given by Rotation. Timing, easing and
 * the choice of target come from BaseAnimation.
 */
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex.Animations;

public class AnimationRotateY : BaseAnimation
{
    /// <summary>
    /// The default is 0, so if Rotation is never set the element's Y rotation returns to flat.
    /// </summary>
    public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(BaseAnimation), (double)0);

    public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }

    public AnimationRotateY()
    {
        LicenseVerifier.VerifyFeature(LicenseFeatures.BasicAnimations);
    }

    public override BaseAnimation ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }

    protected override Task StartAnimation(VisualElement reentrantTarget)
    {
        // RotateYTo animates the element's RotationY from its current value to Rotation over
        // ActualDuration milliseconds.
        return reentrantTarget.RotateYTo(Rotation, (uint)ActualDuration, ConvertEasingType(Easing));
    }
}
