namespace UXDivers.Mirimex.Animations;

/// <summary>
/// The easing curves that markup can name; Default leaves MAUI's own default curve.
/// </summary>
public enum EasingType
{
    Default,
    Linear,
    SinIn,
    SinOut,
    SinInOut,
    CubicIn,
    CubicOut,
    CubicInOut,
    BounceIn,
    BounceOut,
    SpringIn,
    SpringOut
}

public static class EasingTypeExtensions
{
    /// <summary>
    /// Default, and any value not listed here, gives null rather than a curve; a new member needs
    /// its own arm or it falls into null.
    /// </summary>
    public static Easing ToMauiEasing(this EasingType type) => type switch
    {
        EasingType.Linear => Easing.Linear,
        EasingType.SinIn => Easing.SinIn,
        EasingType.SinOut => Easing.SinOut,
        EasingType.SinInOut => Easing.SinInOut,
        EasingType.CubicIn => Easing.CubicIn,
        EasingType.CubicOut => Easing.CubicOut,
        EasingType.CubicInOut => Easing.CubicInOut,
        EasingType.BounceIn => Easing.BounceIn,
        EasingType.BounceOut => Easing.BounceOut,
        EasingType.SpringIn => Easing.SpringIn,
        EasingType.SpringOut => Easing.SpringOut,
        _ => null
    };
}
