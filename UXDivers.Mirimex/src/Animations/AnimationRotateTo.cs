/*
 * Rotates an element around its Z axis to the absolute angle given by Rotation. The delay and
 * target handling come from BaseAnimation.
 */
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex.Animations;

public class AnimationRotateTo : BaseAnimation
{
    /// <summary>
    /// The default is 0, so if Rotation is never set the element turns back to no rotation.
    /// </summary>
    public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(BaseAnimation), (double)0);

    public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }

    public AnimationRotateTo()
    {
        LicenseVerifier.VerifyFeature(LicenseFeatures.BasicAnimations);
    }

    public override BaseAnimation ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }

    protected override Task StartAnimation(VisualElement reentrantTarget)
    {
        // The returned task finishes when the rotation ends, and Start or ReentrantStart awaits
        // it.
        return reentrantTarget.RotateTo(Rotation, (uint)ActualDuration, ConvertEasingType(Easing));
    }
}
