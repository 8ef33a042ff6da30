/*
 * Builds in code the card view for one dashboard item on the home page, plus a helper that looks
 * up style resources. The card binds to an item's image or icon, name, description and gradient
 * colors. Tapping it runs a command taken from the named page element's binding context, with the
 * item as parameter. Resource lookups check the page dictionary before the application's, so a key
 * defined on the page overrides the app-wide value.
 */
using MellaLio.Mobile.Models;
using UXDivers.Mirimex;

namespace MellaLio.Mobile;

public partial class HomePage
{
    /// <summary>
    /// Builds a new view tree on every call, so each returned tree can take its own binding
    /// context. Row 0 holds the image or icon and is sized to its content; rows 1 and 2 split the
    /// remaining height equally for the name and the description.
    /// </summary>
    object LoadDataTemplate()
    {
        var news = new Grid
        {
            StyleId = "news",
            Margin = new Thickness(10),
            RowSpacing = 0,
            Padding = new Thickness(30),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star)
            }
        };
        news.SetValue(UXDivers.Mirimex.Effects.CornerRadiusProperty, new CornerRadius(30));

        var tapGestureRecognizer = new TapGestureRecognizer();
        // Inside the template the binding context is the item, so the command is reached through
        // the page element's context instead; the "." binding passes the tapped item itself as the
        // parameter.
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NewsItemCommand", source: FindByName("homePage")));
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        news.GestureRecognizers.Add(tapGestureRecognizer);

        var darkColor = new GradientColor();
        // The card is set as the explicit binding source, so the gradient stops read the colors of
        // whichever item the card is bound to. The dark color is added first.
        darkColor.SetBinding(GradientColor.ColorProperty, new Binding("BindingContext.DarkColor", source: news));
        var lightColor = new GradientColor();
        lightColor.SetBinding(GradientColor.ColorProperty, new Binding("BindingContext.LightColor", source: news));
        var gradient = new LinearGradient();
        gradient.Colors.Add(darkColor);
        gradient.Colors.Add(lightColor);
        news.SetValue(UXDivers.Mirimex.Effects.BackgroundGradientProperty, gradient);

        // The image and the icon share this single cell and overlap. Their visibility bindings are
        // opposites, so when HasImage is true only the image shows, and when it is false only the
        // icon shows.
        var iconGrid = new Grid
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Start,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star)
            },
            ColumnSpacing = 0,
            RowSpacing = 10
        };

        var image = new RoundedImage
        {
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 76,
            WidthRequest = 76,
            HorizontalOptions = LayoutOptions.Start
        };
        image.SetBinding(RoundedImage.SourceProperty, nameof(DashboardItem.ImageUri));
        image.SetValue(RoundedImage.AspectProperty, Aspect.AspectFit);
        image.SetValue(RoundedImage.CornerRadiusProperty, 15d);
        image.SetBinding(VisualElement.IsVisibleProperty, nameof(DashboardItem.HasImage));
        iconGrid.Children.Add(image);

        var icon = new RoundedIcon
        {
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 76,
            WidthRequest = 76,
            BackgroundColor = new Color(18, 20, 27, 26),
            HorizontalOptions = LayoutOptions.Start
        };
        icon.SetBinding(RoundedIcon.IconTextProperty, nameof(DashboardItem.Icon));
        icon.SetDynamicResource(RoundedIcon.IconColorProperty, "OverDarkTextColor");
        icon.SetValue(RoundedIcon.IconFontSizeProperty, 32d);
        icon.SetValue(RoundedIcon.CornerRadiusProperty, new CornerRadius(15));
        icon.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(DashboardItem.HasImage), converter: (IValueConverter)GetStaticResource("InverseBoolConverter")));
        iconGrid.Children.Add(icon);

        news.Children.Add(iconGrid);

        // Each font size resource is unboxed straight to double, so it must hold a boxed double or
        // the cast throws.
        var nameLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontFamily = (string)GetStaticResource("AppFontFamily"),
            FontSize = DeviceInfo.Idiom == DeviceIdiom.Tablet
                ? (double)GetStaticResource("LargeTitleFontSize")
                : (double)GetStaticResource("SmallTitleFontSize"),
            VerticalOptions = LayoutOptions.Fill,
            VerticalTextAlignment = TextAlignment.Center,
            LineBreakMode = LineBreakMode.TailTruncation
        };
        Grid.SetRow(nameLabel, 1);
        Grid.SetColumn(nameLabel, 0);
        nameLabel.SetBinding(Label.TextProperty, nameof(DashboardItem.Name));
        nameLabel.SetDynamicResource(Label.TextColorProperty, "OverDarkTextColor");
        news.Children.Add(nameLabel);

        var descriptionLabel = new Label
        {
            VerticalTextAlignment = TextAlignment.End,
            MaxLines = 2,
            HorizontalTextAlignment = TextAlignment.Start,
            FontSize = DeviceInfo.Idiom == DeviceIdiom.Tablet
                ? (double)GetStaticResource("XLargeFontSize")
                : (double)GetStaticResource("BaseFontSize")
        };
        Grid.SetRow(descriptionLabel, 2);
        descriptionLabel.SetBinding(Label.TextProperty, nameof(DashboardItem.Description));
        descriptionLabel.SetDynamicResource(Label.TextColorProperty, "OverDarkTextColor");
        news.Children.Add(descriptionLabel);

        // The wrapper adds a 10-unit gap below the card, on top of the card's own 10-unit margin.
        return new Grid
        {
            Margin = new Thickness(0, 0, 0, 10),
            Children =
            {
                news
            }
        };
    }

    /// <summary>
    /// Application.Current must be set before the fallback lookup runs. That lookup uses the
    /// indexer, not TryGetValue, so a key missing from both dictionaries is not quietly skipped.
    /// </summary>
    object GetStaticResource(string key)
        => Resources.TryGetValue(key, out var value) ? value : Application.Current!.Resources[key];
}
