/*
 * Moves an element vertically to the TranslateY offset and leaves its horizontal offset unchanged.
 */
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex.Animations;

public class AnimationTranslateY : BaseAnimation
{
    public static readonly BindableProperty TranslateYProperty = BindableProperty.Create(nameof(TranslateY), typeof(double), typeof(BaseAnimation), (double)0);

    public double TranslateY { get => (double)GetValue(TranslateYProperty); set => SetValue(TranslateYProperty, value); }

    public AnimationTranslateY()
    {
        LicenseVerifier.VerifyFeature(LicenseFeatures.BasicAnimations);
    }

    protected override Task StartAnimation(VisualElement reentrantTarget)
    {
        // The element's current TranslationX is passed back in, so only the vertical offset moves.
        // For example, with TranslationX 30 and TranslateY 80, the element slides to (30, 80).
        return reentrantTarget.TranslateTo(reentrantTarget.TranslationX, TranslateY, (uint)ActualDuration, ConvertEasingType(Easing));
    }

    public override BaseAnimation ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
