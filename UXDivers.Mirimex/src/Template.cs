/*
 * Holds two small controls: a header that shows HeaderText in a bold label, and a button whose
 * ButtonText feeds Button.Text. Each copies its value in a property-changed callback, so only
 * values set after construction reach the inner control. StyleType and IsInvertedColors are only
 * stored, and nothing here changes the button's look from them.
 */
namespace UXDivers.Mirimex.Template
{
    /// <summary>
    /// A page header that shows HeaderText as a title.
    /// </summary>
    public class SimpleHeader : ContentView
    {
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(SimpleHeader), null,
            propertyChanged: (b, o, n) => ((SimpleHeader)b)._title.Text = (string)n);

        /// <summary>
        /// Fixed look: bold, font size 20, with a margin of 20 on the left and right and 10 on the
        /// top and bottom.
        /// </summary>
        readonly Label _title = new Label { FontAttributes = FontAttributes.Bold, FontSize = 20, Margin = new Thickness(20, 10) };

        public SimpleHeader()
        {
            Content = _title;
        }

        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
    }
}

namespace UXDivers.Mirimex.Xamarin
{
    public enum ButtonStyleType
    {
        Primary,
        Secondary
    }

    /// <summary>
    /// The kit's button: ButtonText is its text; StyleType (Primary or Secondary) and
    /// IsInvertedColors choose its look, which the app's styles give.
    /// </summary>
    public class MirimexButton : Button
    {
        /// <summary>
        /// The copy runs one way only: setting Text directly leaves ButtonText unchanged, so the
        /// two can differ.
        /// </summary>
        public static readonly BindableProperty ButtonTextProperty = BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(MirimexButton), null,
            propertyChanged: (b, o, n) => ((MirimexButton)b).Text = (string)n);

        /// <summary>
        /// StyleType defaults to Primary, and IsInvertedColors defaults to false.
        /// </summary>
        public static readonly BindableProperty StyleTypeProperty = BindableProperty.Create(nameof(StyleType), typeof(ButtonStyleType), typeof(MirimexButton), ButtonStyleType.Primary);

        public static readonly BindableProperty IsInvertedColorsProperty = BindableProperty.Create(nameof(IsInvertedColors), typeof(bool), typeof(MirimexButton), false);

        public string ButtonText { get => (string)GetValue(ButtonTextProperty); set => SetValue(ButtonTextProperty, value); }

        public ButtonStyleType StyleType { get => (ButtonStyleType)GetValue(StyleTypeProperty); set => SetValue(StyleTypeProperty, value); }

        public bool IsInvertedColors { get => (bool)GetValue(IsInvertedColorsProperty); set => SetValue(IsInvertedColorsProperty, value); }
    }
}
