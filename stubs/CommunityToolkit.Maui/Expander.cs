// Stand-in for CommunityToolkit.Maui's Expander (no registry here serves the package): a header
// that, when tapped, shows or hides the content below it.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views
{
    public class Expander : ContentView
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), propertyChanged: OnHeaderChanged);

        public static new readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), propertyChanged: (b, o, n) => ((Expander)b).Arrange());

        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((Expander)b).ShowContent());

        readonly VerticalStackLayout layout = new();
        readonly TapGestureRecognizer headerTap = new();

        public Expander()
        {
            headerTap.Tapped += (s, e) => IsExpanded = !IsExpanded;
            base.Content = layout;
        }

        public View Header
        {
            get => (View)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public new View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        static void OnHeaderChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var expander = (Expander)bindable;
            (oldValue as View)?.GestureRecognizers.Remove(expander.headerTap);
            (newValue as View)?.GestureRecognizers.Add(expander.headerTap);
            expander.Arrange();
        }

        void Arrange()
        {
            layout.Children.Clear();
            if (Header != null)
                layout.Children.Add(Header);
            if (Content != null)
                layout.Children.Add(Content);
            ShowContent();
        }

        void ShowContent()
        {
            if (Content != null)
                Content.IsVisible = IsExpanded;
        }
    }
}
