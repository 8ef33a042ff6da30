/*
 * Keeps two semicircle drawings on the page in the view model's background color. The constructor
 * sets the binding context before binding, so the property follows the view model, and then draws
 * once. After that, each change to SemiCircleColor rebuilds both drawables.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using UXDivers.Mirimex.Animations;

namespace MellaLio.Mobile
{
    public partial class HallPassPage : BasePage
    {
        public static readonly BindableProperty SemiCircleColorProperty = BindableProperty.Create(nameof(SemiCircleColor), typeof(Color), typeof(HallPassPage),
                                                                                                  Colors.Transparent, propertyChanged: OnSemiCircleColorChanged);

        public HallPassPage(HallPassPageModel vm)
        {
            InitializeComponent();

            BindingContext = vm;
            // The binding source is the view model itself, so the page follows the view model's
            // BackgroundColor, not its own.
            SetBinding(SemiCircleColorProperty, new Binding("BackgroundColor", BindingMode.Default, null, null, null, BindingContext));

            // This first draw covers the case where the bound color never differs from the
            // Transparent default, so no change callback fires.
            InitAnimation();
        }

        void InitAnimation()
        {
            UpdateSemiCircleColors();
        }

        private static void OnSemiCircleColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((HallPassPage)bindable).UpdateSemiCircleColors();
        }

        private void UpdateSemiCircleColors()
        {
            // Each call builds new drawables rather than editing the old ones. The color goes in
            // as a hex string with alpha left out.
            SemiCircle1.Drawable = new SemiCircleDrawable(45, 45, 110, 110, 0, 180, this.SemiCircleColor.ToArgbHex(false));
            SemiCircle2.Drawable = new SemiCircleDrawable(25, 25, 150, 150, 180, 0, this.SemiCircleColor.ToArgbHex(false));
        }


        public Color SemiCircleColor
        {
            get => (Color)GetValue(SemiCircleColorProperty);
            set
            {
                // An unchanged color returns early, so no redundant change notification is raised.
                if (Equals(SemiCircleColor, value))
                {
                    return;
                }

                SetValue(SemiCircleColorProperty, value);
                OnPropertyChanged();
            }
        }
    }
}
