/*
 * Moves an element to the absolute translation offset (TranslateX, TranslateY), relative to its
 * laid-out position. Delay, duration and easing are handled by BaseAnimation.
 */
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex.Animations;

public class AnimationTranslateTo : BaseAnimation
{
    /// <summary>
    /// Both offsets default to 0, so an axis left unset moves back to its untranslated position
    /// instead of keeping its current offset.
    /// </summary>
    public static readonly BindableProperty TranslateXProperty = BindableProperty.Create(nameof(TranslateX), typeof(double), typeof(BaseAnimation), (double)0);
    public static readonly BindableProperty TranslateYProperty = BindableProperty.Create(nameof(TranslateY), typeof(double), typeof(BaseAnimation), (double)0);

    public double TranslateX { get => (double)GetValue(TranslateXProperty); set => SetValue(TranslateXProperty, value); }

    public double TranslateY { get => (double)GetValue(TranslateYProperty); set => SetValue(TranslateYProperty, value); }

    public AnimationTranslateTo()
    {
        LicenseVerifier.VerifyFeature(LicenseFeatures.BasicAnimations);
    }

    protected override Task StartAnimation(VisualElement reentrantTarget)
    {
        // Both axes animate together in a single TranslateTo call. For example, TranslateX 50 and
        // TranslateY -20 end with the element 50 units right of and 20 units above its layout
        // position.
        return reentrantTarget.TranslateTo(TranslateX, TranslateY, (uint)ActualDuration, ConvertEasingType(Easing));
    }

    public override BaseAnimation ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
