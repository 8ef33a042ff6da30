/*
 * Extends the MAUI map pin with a custom view as its XAML content, keeping that view's binding
 * context equal to the pin's so its bindings resolve against the pin's data. Construction runs the
 * license check for the pin feature.
 */
using Microsoft.Maui.Controls;
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex.Maps;

[ContentProperty(nameof(PinContent))]
public class Pin : Microsoft.Maui.Controls.Maps.Pin
{
    public static readonly BindableProperty PinContentProperty = BindableProperty.Create(nameof(PinContent),
                                                                                         typeof(View),
                                                                                         typeof(Pin),
                                                                                         defaultBindingMode: BindingMode.OneWay,
                                                                                         propertyChanged: (b, o, n) => ((Pin)b).UpdatePinContentBindingContext(n));

    public View PinContent
    {
        get => (View)GetValue(PinContentProperty);
        set => SetValue(PinContentProperty, value);
    }

    public Pin()
    {
        LicenseVerifier.VerifyFeature(LicenseFeatures.Pin);
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        // A null pin context is not forwarded, so the content keeps its previous context.
        if (PinContent is not null && BindingContext is not null)
        {
            PinContent.BindingContext = BindingContext;
        }
    }

    private void UpdatePinContentBindingContext(object newValue)
    {
        // Only the newly set view is updated; a removed view keeps the pin's context.
        if (newValue is View view)
        {
            view.BindingContext = BindingContext;
        }
    }
}
