/*
 * Moves an element horizontally to the TranslateX offset and leaves its vertical offset unchanged.
 */
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex.Animations;

public class AnimationTranslateX : BaseAnimation
{
    public static readonly BindableProperty TranslateXProperty = BindableProperty.Create(nameof(TranslateX), typeof(double), typeof(BaseAnimation), (double)0);

    public double TranslateX { get => (double)GetValue(TranslateXProperty); set => SetValue(TranslateXProperty, value); }

    public AnimationTranslateX()
    {
        LicenseVerifier.VerifyFeature(LicenseFeatures.BasicAnimations);
    }

    protected override Task StartAnimation(VisualElement reentrantTarget)
    {
        // The element's current TranslationY is passed back in, so only the horizontal offset
        // moves. For example, with TranslationY 40 and TranslateX 100, the element slides to (100,
        // 40).
        return reentrantTarget.TranslateTo(TranslateX, reentrantTarget.TranslationY, (uint)ActualDuration, ConvertEasingType(Easing));
    }

    public override BaseAnimation ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
