/*
 * Builds a rounded card showing an item's Name above a CategoryName tag whose visibility follows
 * IsDefault.
 */
using UXDivers.Mirimex;

namespace MellaLio.Mobile;

public class MyClassListItemTemplate : ContentView
{
    public MyClassListItemTemplate()
    {
        InitializeComponent();
    }

    void InitializeComponent()
    {
        CardView cardView;
        Tag tag;
        Label label;
        cardView = new CardView
        {
            ColumnSpacing = 4,
            RowSpacing = 5
        };
        cardView.SetValue(View.MarginProperty, new Thickness(20, 8));
        cardView.SetValue(CardView.PaddingProperty, new Thickness(10));
        cardView.SetValue(CardView.HasShadowProperty, false);
        cardView.RowDefinitions = new RowDefinitionCollection
        {   new RowDefinition(GridLength.Auto),
            new RowDefinition { Height = GridLength.Star }
        };
        cardView.SetValue(CardView.CornerRadiusProperty, new CornerRadius(17));
        label = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            FontAttributes = Microsoft.Maui.Controls.FontAttributes.Bold,
            VerticalTextAlignment = TextAlignment.End
        };
        label.SetBinding(Label.TextProperty, new Binding("Name", BindingMode.OneTime));
        label.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
        cardView.Children.Add(label);
        tag = new Tag
        {
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Start,
            FontSize = (double)Application.Current.Resources["SmallFontSize"]
        };
        tag.SetValue(Grid.RowProperty, 1);
        tag.SetValue(VisualElement.StyleProperty, Application.Current.Resources["TagLabelStyle"]);
        tag.SetBinding(Tag.TextProperty, new Binding("CategoryName", BindingMode.OneTime));
        tag.SetDynamicResource(VisualElement.BackgroundColorProperty, "AccentColor");
        tag.SetDynamicResource(Tag.TextColorProperty, "OverDarkTextColor");
        tag.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDefault", BindingMode.OneTime, converter: (IValueConverter)Application.Current.Resources["NegateBooleanConverter"]));
        cardView.Children.Add(tag);
        this.SetValue(ContentProperty, cardView);
    }
}
