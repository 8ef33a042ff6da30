/*
 * Builds the flex-sessions-today page entirely in code rather than from markup: a refresh icon in
 * the title bar, an Upcoming button, two tappable menu cards side by side, a search bar, and a
 * pull-to-refresh list grouped by track. Every control gets its commands and data through binding
 * paths on the page's BindingContext, and its colours, sizes, styles and fonts from application
 * resources. The constructor runs InitializeComponent once. That method calls CreateMenuCard for
 * each card and uses the partial class's group header and item factories as the list templates.
 */
using Microsoft.Maui.Controls.Shapes;
using UXDivers.Mirimex;

namespace MellaLio.Mobile;

public partial class SchoolFlexSessionsTodayPage : BasePage
{
    private SchoolFlexSessionsTodayPage FlexTodayRef;
    /// <summary>
    /// Built in InitializeComponent. Its SelectedItem binds two-way to SelectedSession, and
    /// IsGrouped makes it treat each source item as a group with a header.
    /// </summary>
    private CollectionView TrackGroupedSessionsCollection;

    public SchoolFlexSessionsTodayPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Builds the page in code instead of XAML. Every binding path resolves against the
    /// BindingContext assigned later, so a missing view-model property leaves that control blank
    /// without any error.
    /// </summary>
    private void InitializeComponent()
    {
        FlexTodayRef = this;

        this.SetBinding(BasePage.RightIconCommandProperty, "RefreshCommand");
        SetValue(BasePage.RightIconProperty, "↻");
        this.SetBinding(Page.TitleProperty, "PageTitle");

        var rootLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };

        var upcomingButton = new IconButton { Margin = new Thickness(20, 0) };
        upcomingButton.SetDynamicResource(VisualElement.HeightRequestProperty, "LargeButtonHeight");
        upcomingButton.SetDynamicResource(IconButton.BackgroundColorProperty, "AccentColor");
        upcomingButton.SetDynamicResource(IconButton.BorderColorProperty, "AccentColor");
        upcomingButton.SetDynamicResource(IconButton.TextColorProperty, "OverDarkTextColor");
        upcomingButton.SetValue(IconButton.TextProperty, "Upcoming");
        upcomingButton.SetValue(IconButton.IconTextProperty, "\uF4FD");
        upcomingButton.SetDynamicResource(IconButton.IconFontSizeProperty, "XXLargeFontSize");
        upcomingButton.SetValue(IconButton.IconFontFamilyProperty, FindResource("FontawesomeRegularPro"));
        upcomingButton.SetDynamicResource(IconButton.IconColorProperty, "OverDarkTextColor");
        upcomingButton.SetValue(IconButton.TextTransformProperty, IconButton.IconButtonTextTransform.Uppercase);
        upcomingButton.SetBinding(IconButton.CommandProperty, "UpcomingSessionsCommand");
        rootLayout.Children.Add(upcomingButton);

        var menuGrid = new Grid
        {
            Margin = new Thickness(10, 0, 10, 10),
            VerticalOptions = LayoutOptions.Fill,
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto)),
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star))
        };
        menuGrid.Children.Add(CreateMenuCard(0, "MySignUpsCommand", "\uF4FD", "My Sign Ups"));
        menuGrid.Children.Add(CreateMenuCard(1, "AddSignUpsCommand", "+", "Add Sign Ups"));
        rootLayout.Children.Add(menuGrid);

        var searchBar = new CustomSearchBar();
        Grid.SetRow(searchBar, 0);
        searchBar.SetValue(CustomSearchBar.PlaceholderProperty, "Search...");
        searchBar.Margin = new Thickness(20, 0, 20, 10);
        searchBar.SetValue(VisualElement.StyleProperty, FindResource("CustomSearchBarStyle"));
        searchBar.SetBinding(CustomSearchBar.TextProperty, "SearchText");
        searchBar.SetBinding(CustomSearchBar.CompletedCommandProperty, "SearchCommand");
        searchBar.SetBinding(VisualElement.IsVisibleProperty, "ShowSearchBar");
        rootLayout.Children.Add(searchBar);

        var refreshView = new RefreshView();
        refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
        refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");

        TrackGroupedSessionsCollection = new CollectionView();
        TrackGroupedSessionsCollection.SetBinding(ItemsView.ItemsSourceProperty, "FlexSessionsGrouped");
        TrackGroupedSessionsCollection.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedSession", BindingMode.TwoWay);
        TrackGroupedSessionsCollection.IsGrouped = true;
        TrackGroupedSessionsCollection.SelectionMode = SelectionMode.Single;
        TrackGroupedSessionsCollection.GroupHeaderTemplate = new DataTemplate(CreateGroupHeaderView);
        TrackGroupedSessionsCollection.ItemTemplate = new DataTemplate(CreateSessionView);

        refreshView.Content = TrackGroupedSessionsCollection;
        rootLayout.Children.Add(refreshView);

        Content = rootLayout;
    }

    /// <summary>
    /// Returns a container that wraps a CardView. The card has two fixed rows: 22 units for the
    /// icon and 20 for the title. For example, column 0 with "MySignUpsCommand" places the My Sign
    /// Ups card in the left half of the menu grid.
    /// </summary>
    private static StackLayout CreateMenuCard(int column, string commandPath, string icon, string title)
    {
        var container = new StackLayout();
        // Takes column 0 or 1, matching the two star-sized columns of the menu grid.
        Grid.SetColumn(container, column);

        var tapGesture = new TapGestureRecognizer();
        // The command path is bound on the gesture itself, so a tap anywhere in the card's
        // container runs it.
        tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
        container.GestureRecognizers.Add(tapGesture);

        var card = new CardView { Margin = new Thickness(10, 0) };
        card.SetValue(CardView.PaddingProperty, new Thickness(10, 10));
        card.SetValue(CardView.RowSpacingProperty, 6d);
        card.SetValue(CardView.ColumnSpacingProperty, 4d);
        card.SetValue(CardView.CornerRadiusProperty, new CornerRadius(15));
        card.SetDynamicResource(CardView.BackgroundColorProperty, "AccentColor");
        card.RowDefinitions.Add(new RowDefinition(new GridLength(22)));
        card.RowDefinitions.Add(new RowDefinition(new GridLength(20)));

        var iconLabel = new Label { Text = icon, FontSize = 18 };
        Grid.SetRow(iconLabel, 0);
        // If the resource is not found, FindResource returns null and the style is set to null.
        iconLabel.SetValue(VisualElement.StyleProperty, FindResource("MainMenuIconStyle"));
        iconLabel.SetDynamicResource(Label.TextColorProperty, "InverseTextColor");
        iconLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "AccentColor");
        iconLabel.HorizontalOptions = LayoutOptions.Center;
        card.Children.Add(iconLabel);

        var titleLabel = new Label { Text = title };
        Grid.SetRow(titleLabel, 1);
        titleLabel.SetDynamicResource(Label.TextColorProperty, "InverseTextColor");
        titleLabel.TextTransform = TextTransform.Uppercase;
        titleLabel.SetDynamicResource(Label.FontSizeProperty, "BaseFontSize");
        titleLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "AccentColor");
        // Tail truncation keeps a long title on one line within the half-width card.
        titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
        titleLabel.HorizontalOptions = LayoutOptions.Center;
        titleLabel.VerticalOptions = LayoutOptions.Center;
        card.Children.Add(titleLabel);

        container.Children.Add(card);
        return container;
    }

    /// <summary>
    /// Looks keys up only in the application-wide dictionary, so page or element resources are not
    /// found. Returns null when no app exists yet or the key is missing, which leaves the style or
    /// font unset.
    /// </summary>
    private static object FindResource(string key)
    {
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
            return value;
        return null;
    }
}
