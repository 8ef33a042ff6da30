/*
 * Builds the lifelines screen in code. It registers page-level styles, then places a header with a
 * back button and five tappable cards in a scrolling grid. Each card's tap is bound to a command
 * path on the binding context, and resources are looked up through FindResource.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;

namespace MellaLio.Mobile;

public partial class LifeLinePage : BasePage
{
    public LifeLinePage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The styles must be added before the cards are built, because CreateLifeLineCard reads them
    /// back from the page resources.
    /// </summary>
    private void InitializeComponent()
    {
        Shell.SetNavBarIsVisible(this, false);
        SetDynamicResource(VisualElement.BackgroundColorProperty, "InverseTextColor");
        Title = "Lifelines";

        Resources.Add("lifeLineContainer", new Style(typeof(Border))
        {
            Setters =
            {
                new Setter { Property = Border.StrokeShapeProperty, Value = new RoundRectangle { CornerRadius = new CornerRadius(24) } },
                new Setter { Property = Border.StrokeThicknessProperty, Value = 1d },
                new Setter { Property = Border.StrokeProperty, Value = FindResource("LightGray") }
            }
        });

        Resources.Add("lifeLineContainerGrid", new Style(typeof(Grid))
        {
            Setters =
            {
                new Setter { Property = Grid.ColumnDefinitionsProperty, Value = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star)) },
                new Setter { Property = Grid.ColumnSpacingProperty, Value = 8d },
                new Setter { Property = Microsoft.Maui.Controls.Layout.PaddingProperty, Value = new Thickness(16) }
            }
        });

        Resources.Add("lifeLineBorderIcon", new Style(typeof(Border))
        {
            Setters =
            {
                new Setter { Property = Border.StrokeShapeProperty, Value = new RoundRectangle { CornerRadius = new CornerRadius(12) } },
                new Setter { Property = VisualElement.WidthRequestProperty, Value = 40d },
                new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d },
                new Setter { Property = VisualElement.OpacityProperty, Value = 0.2 }
            }
        });

        Resources.Add("lifeLineIcon", new Style(typeof(Label))
        {
            Setters =
            {
                new Setter { Property = Label.FontFamilyProperty, Value = FindResource("JaldeMex") },
                new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("LargeIconFontSize") },
                new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }
            }
        });

        Resources.Add("lifeLineTitleLabel", new Style(typeof(Label))
        {
            Setters =
            {
                new Setter { Property = Label.FontSizeProperty, Value = FindResource("XLargeFontSize") },
                new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap },
                new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
                new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }
            }
        });

        Resources.Add("lifeLineSubTitleLabel", new Style(typeof(Label))
        {
            Setters =
            {
                new Setter { Property = Label.FontSizeProperty, Value = FindResource("NormalFontSize") },
                new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap },
                new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
                new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }
            }
        });

        var rootGrid = new Grid
        {
            Padding = new Thickness(10, 0, 10, 10),
            VerticalOptions = LayoutOptions.Fill,
            RowSpacing = 16,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };

        var header = new HorizontalStackLayout
        {
            Padding = new Thickness(10, 20, 10, 10),
            VerticalOptions = LayoutOptions.Center,
            Spacing = 10
        };

        var backButton = new Border
        {
            Style = (Style)FindResource("BorderButton"),
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.End
        };
        backButton.SetValue(Border.StrokeProperty, FindResource("LightGray"));
        backButton.SetBinding(VisualElement.IsVisibleProperty, "Configuration.HasImage");
        var backTap = new TapGestureRecognizer();
        backTap.SetBinding(TapGestureRecognizer.CommandProperty, "BackCommand");
        backButton.GestureRecognizers.Add(backTap);
        backButton.Content = new Label
        {
            Text = "←",
            FontSize = (double)FindResource("LargeIconFontSize"),
            Style = (Style)FindResource("FontIconFASolid"),
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        header.Children.Add(backButton);

        header.Children.Add(new Label
        {
            Text = "Lifelines",
            FontSize = (double)FindResource("NormalFontSize"),
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center
        });
        rootGrid.Children.Add(header);

        rootGrid.Children.Add(CreateLifeLineCard(1, "CallLifelineEnglishCommand", "NotificationColor", "\uE902", "988", "National Suicide Prevention Lifeline"));
        rootGrid.Children.Add(CreateLifeLineCard(2, "CallLifelineSpanishCommand", "PlaceholderColor", "\uE902", "1-888-628-9454", "Nacional de Prevención del Suicidio"));
        rootGrid.Children.Add(CreateLifeLineCard(3, "TextCrisisCommand", "DarkRedColor", "\uE901", "Text HOME to 741741", "Crisis Text Line"));
        rootGrid.Children.Add(CreateLifeLineCard(4, "CallViolenceCommand", "DarkPurpleColor", "\uE902", "1-800-799-7233", "National Domestic Violence Hotline"));
        rootGrid.Children.Add(CreateLifeLineCard(5, "TextViolenceCommand", "LightPurpleColor", "\uE901", "Text START to 88788", "National Domestic Violence Hotline"));

        Content = new ScrollView { Content = rootGrid };
    }

    /// <summary>
    /// The row argument places the card in the root grid, where row 0 holds the header. The
    /// colorKey value tints both the faded icon background and the glyph.
    /// </summary>
    private Border CreateLifeLineCard(int row, string commandPath, string colorKey, string glyph, string title, string subtitle)
    {
        var card = new Border { Style = (Style)FindResource("lifeLineContainer") };
        Grid.SetRow(card, row);
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
        card.GestureRecognizers.Add(tap);

        var grid = new Grid { Style = (Style)FindResource("lifeLineContainerGrid") };

        var iconBackground = new Border { Style = (Style)FindResource("lifeLineBorderIcon") };
        iconBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, colorKey);
        grid.Children.Add(iconBackground);

        var icon = new Label { Text = glyph };
        // The icon shares column 0 with iconBackground, so it is drawn on top of it.
        Grid.SetRow(icon, 0);
        icon.SetDynamicResource(Label.TextColorProperty, colorKey);
        icon.Style = (Style)FindResource("lifeLineIcon");
        grid.Children.Add(icon);

        var texts = new VerticalStackLayout();
        Grid.SetColumn(texts, 1);
        texts.Children.Add(new Label { Text = title, Style = (Style)FindResource("lifeLineTitleLabel") });
        texts.Children.Add(new Label { Text = subtitle, Style = (Style)FindResource("lifeLineSubTitleLabel") });
        grid.Children.Add(texts);

        card.Content = grid;
        return card;
    }

    /// <summary>
    /// Checks the page resources first, then the application resources. It returns null when
    /// neither holds the key.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;

        return Application.Current?.Resources.TryGetValue(key, out value) == true ? value : null;
    }
}
