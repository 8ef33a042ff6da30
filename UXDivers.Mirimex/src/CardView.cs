namespace UXDivers.Mirimex;

/// <summary>
/// A grid drawn as a card: rounded by CornerRadius (a clip that follows its size) and lifted by a
/// shadow while HasShadow is true.
/// </summary>
public class CardView : Grid
{
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(CardView), default(CornerRadius),
        propertyChanged: (b, o, n) => UXDivers.Mirimex.Effects.ApplyCornerRadius((CardView)b, (CornerRadius)n));

    public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(CardView), true,
        propertyChanged: (b, o, n) => ((CardView)b).UpdateShadow());

    public CardView()
    {
        UpdateShadow();
    }

    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }

    public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }

    void UpdateShadow()
    {
        if (!HasShadow)
        {
            Shadow = null;
            return;
        }

        UXDivers.Mirimex.Effects.ApplyShadowOpacity(this, IsSet(UXDivers.Mirimex.Effects.ShadowOpacityProperty) ? UXDivers.Mirimex.Effects.GetShadowOpacity(this) : 0.2);
    }
}
