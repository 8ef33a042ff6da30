/*
 * Builds the home page's whole visual tree in code. The Shell title view holds a settings button,
 * the person's name and a notification bell with a Badge. Below it, a three-row grid (45*, auto,
 * 55*) holds the dashboard carousel card, a version-upgrade button and the menu list. Carousel
 * items take one of three templates through DashboardCarouselTemplateSelector, each built by a
 * TemplateLoader subclass. Every binding is a path with no source, except the emergency tap, so
 * they resolve against the view model once the constructor sets BindingContext.
 */
using AlohaKit.Animations;
using MellaLio.Mobile.Models;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Xaml.Internals;

namespace MellaLio.Mobile
{
    public partial class HomePage : BasePage
    {
        /// <summary>
        /// Builds the page in code; the carousel card starts at opacity 0 and only shows once the
        /// Appearing trigger runs the fade storyboard (200 ms card, 400 ms menu).
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull("homePage")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull("carouselContainer")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull("carousel")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull("indicatorView")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull("menuList")]
        private void InitializeComponent()
        {
            var titleGrid = new Grid();
            var settingsButton = new Grid();
            var settingsTap = new TapGestureRecognizer();
            var settingsIcon = new Label();
            var nameLabel = new Label();
            var notificationsButton = new Grid();
            var notificationsTap = new TapGestureRecognizer();
            var notificationsIcon = new Label();
            var notificationBadge = new Badge();
            var contentGrid = new Grid();
            var cardView = new UXDivers.Mirimex.CardView();
            var carouselView = new UXDivers.Mirimex.Carousel();
            var peekExtension = new UXDivers.Mirimex.IfExtension();
            var indicator = new IndicatorView();
            var menuCollection = new CollectionView();

            var nameScope = (NameScope)(NameScope.GetNameScope(this) ?? new NameScope());
            NameScope.SetNameScope(this, nameScope);
            ((INameScope)nameScope).RegisterName("homePage", this);
            if (StyleId is null)
                StyleId = "homePage";
            ((INameScope)nameScope).RegisterName("carouselContainer", cardView);
            if (cardView.StyleId is null)
                cardView.StyleId = "carouselContainer";
            ((INameScope)nameScope).RegisterName("carousel", carouselView);
            if (carouselView.StyleId is null)
                carouselView.StyleId = "carousel";
            ((INameScope)nameScope).RegisterName("indicatorView", indicator);
            if (indicator.StyleId is null)
                indicator.StyleId = "indicatorView";
            ((INameScope)nameScope).RegisterName("menuList", menuCollection);
            if (menuCollection.StyleId is null)
                menuCollection.StyleId = "menuList";

            homePage = this;
            carouselContainer = cardView;
            carousel = carouselView;
            indicatorView = indicator;
            menuList = menuCollection;

            object FindResource(string key)
            {
                object value = null;
                if (Resources.TryGetValue(key, out value))
                    return value;
                if (Application.Current != null)
                    Application.Current.Resources.TryGetValue(key, out value);
                return value;
            }

            var converters = new ResourceDictionary();
            converters.Add("InverseBoolConverter", new UXDivers.Mirimex.NegateBooleanConverter());

            var storyboard = new StoryBoard();
            var containerFadeIn = new FadeInAnimation();
            containerFadeIn.SetValue(AnimationBase.TargetProperty, carouselContainer);
            containerFadeIn.SetValue(AnimationBase.DurationProperty, "200");
            storyboard.Animations.Add(containerFadeIn);
            var menuFadeIn = new FadeInAnimation();
            menuFadeIn.SetValue(AnimationBase.TargetProperty, menuList);
            menuFadeIn.SetValue(AnimationBase.DurationProperty, "400");
            storyboard.Animations.Add(menuFadeIn);
            Resources.Add("Anim", storyboard);
            Resources.Add(converters);

            var logoTemplate = new DataTemplate();
            var logoLoader = new HomePage.LogoTemplateLoader
            {
                _scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope, _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope,
                _scope10 = nameScope, _scope11 = nameScope, _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope, _scope18 = nameScope, _scope19 = nameScope,
                _scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope, _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
                _scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope, _scope36 = nameScope, _scope37 = nameScope, _scope38 = nameScope, _scope39 = nameScope,
                _scope40 = nameScope, _scope41 = nameScope, _scope42 = nameScope, _scope43 = nameScope, _scope44 = nameScope, _scope45 = nameScope, _scope46 = nameScope, _scope47 = nameScope, _scope48 = nameScope, _scope49 = nameScope,
                _scope50 = nameScope, _scope51 = nameScope, _scope52 = nameScope, _scope53 = nameScope, _scope54 = nameScope, _scope55 = nameScope, _scope56 = nameScope, _scope57 = nameScope, _scope58 = nameScope, _scope59 = nameScope,
                _scope60 = nameScope, _scope61 = nameScope, _scope62 = nameScope, _scope63 = nameScope, _scope64 = nameScope, _scope65 = nameScope, _scope66 = nameScope, _scope67 = nameScope, _scope68 = nameScope, _scope69 = nameScope,
                _scope70 = nameScope, _scope71 = nameScope, _scope72 = nameScope, _scope73 = nameScope, _scope74 = nameScope, _scope75 = nameScope, _scope76 = nameScope, _scope77 = nameScope, _scope78 = nameScope, _scope79 = nameScope,
                _scope80 = nameScope, _scope81 = nameScope, _scope82 = nameScope, _scope83 = nameScope, _scope84 = nameScope, _scope85 = nameScope, _scope86 = nameScope, _scope87 = nameScope, _scope88 = nameScope, _scope89 = nameScope,
                _scope90 = nameScope, _scope91 = nameScope, _scope92 = nameScope, _scope93 = nameScope, _scope94 = nameScope, _scope95 = nameScope, _scope96 = nameScope, _scope97 = nameScope, _scope98 = nameScope, _scope99 = nameScope,
                _scope100 = nameScope, _scope101 = nameScope, _scope102 = nameScope, _scope103 = nameScope, _scope104 = nameScope, _scope105 = nameScope, _scope106 = nameScope, _scope107 = nameScope, _scope108 = nameScope, _scope109 = nameScope,
                _scope110 = nameScope, _scope111 = nameScope, _scope112 = nameScope, _scope113 = nameScope, _scope114 = nameScope, _scope115 = nameScope, _scope116 = nameScope, _scope117 = nameScope, _scope118 = nameScope, _scope119 = nameScope,
                _scope120 = nameScope, _scope121 = nameScope, _scope122 = nameScope, _scope123 = nameScope, _scope124 = nameScope, _scope125 = nameScope, _scope126 = nameScope, _scope127 = nameScope, _scope128 = nameScope, _scope129 = nameScope,
                _scope130 = nameScope, _scope131 = nameScope, _scope132 = nameScope, _scope133 = nameScope, _scope134 = nameScope, _scope135 = nameScope, _scope136 = nameScope, _scope137 = nameScope, _scope138 = nameScope, _scope139 = nameScope,
                _scope140 = nameScope, _scope141 = nameScope, _scope142 = nameScope, _scope143 = nameScope, _scope144 = nameScope, _scope145 = nameScope, _scope146 = nameScope, _scope147 = nameScope, _scope148 = nameScope, _scope149 = nameScope,
                _scope150 = nameScope, _scope151 = nameScope, _scope152 = nameScope, _scope153 = nameScope, _scope154 = nameScope, _scope155 = nameScope, _scope156 = nameScope, _scope157 = nameScope, _scope158 = nameScope, _scope159 = nameScope,
                _scope160 = nameScope, _scope161 = nameScope, _scope162 = nameScope, _scope163 = nameScope,
                parentValues = new object[] { logoTemplate, this },
                root = this
            };
            ((ElementTemplate)logoTemplate).LoadTemplate = new global::System.Func<object>(logoLoader.LoadDataTemplate);
            Resources.Add("LogoTemplate", logoTemplate);

            var newsTemplate = new DataTemplate();
            var newsLoader = new HomePage.NewsTemplateLoader
            {
                _scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope, _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope,
                _scope10 = nameScope, _scope11 = nameScope, _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope, _scope18 = nameScope, _scope19 = nameScope,
                _scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope, _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
                _scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope, _scope36 = nameScope, _scope37 = nameScope, _scope38 = nameScope, _scope39 = nameScope,
                _scope40 = nameScope, _scope41 = nameScope, _scope42 = nameScope, _scope43 = nameScope, _scope44 = nameScope, _scope45 = nameScope, _scope46 = nameScope, _scope47 = nameScope, _scope48 = nameScope, _scope49 = nameScope,
                _scope50 = nameScope, _scope51 = nameScope, _scope52 = nameScope, _scope53 = nameScope, _scope54 = nameScope, _scope55 = nameScope, _scope56 = nameScope, _scope57 = nameScope, _scope58 = nameScope, _scope59 = nameScope,
                _scope60 = nameScope, _scope61 = nameScope, _scope62 = nameScope, _scope63 = nameScope, _scope64 = nameScope, _scope65 = nameScope, _scope66 = nameScope, _scope67 = nameScope, _scope68 = nameScope, _scope69 = nameScope,
                _scope70 = nameScope, _scope71 = nameScope, _scope72 = nameScope, _scope73 = nameScope, _scope74 = nameScope, _scope75 = nameScope, _scope76 = nameScope, _scope77 = nameScope, _scope78 = nameScope, _scope79 = nameScope,
                _scope80 = nameScope, _scope81 = nameScope, _scope82 = nameScope, _scope83 = nameScope, _scope84 = nameScope, _scope85 = nameScope, _scope86 = nameScope, _scope87 = nameScope, _scope88 = nameScope, _scope89 = nameScope,
                _scope90 = nameScope, _scope91 = nameScope, _scope92 = nameScope, _scope93 = nameScope, _scope94 = nameScope, _scope95 = nameScope, _scope96 = nameScope, _scope97 = nameScope, _scope98 = nameScope, _scope99 = nameScope,
                _scope100 = nameScope, _scope101 = nameScope, _scope102 = nameScope, _scope103 = nameScope, _scope104 = nameScope, _scope105 = nameScope, _scope106 = nameScope, _scope107 = nameScope, _scope108 = nameScope, _scope109 = nameScope,
                _scope110 = nameScope, _scope111 = nameScope, _scope112 = nameScope, _scope113 = nameScope, _scope114 = nameScope, _scope115 = nameScope, _scope116 = nameScope, _scope117 = nameScope, _scope118 = nameScope, _scope119 = nameScope,
                _scope120 = nameScope, _scope121 = nameScope, _scope122 = nameScope, _scope123 = nameScope, _scope124 = nameScope, _scope125 = nameScope, _scope126 = nameScope, _scope127 = nameScope, _scope128 = nameScope, _scope129 = nameScope,
                _scope130 = nameScope, _scope131 = nameScope, _scope132 = nameScope, _scope133 = nameScope, _scope134 = nameScope, _scope135 = nameScope, _scope136 = nameScope, _scope137 = nameScope, _scope138 = nameScope, _scope139 = nameScope,
                _scope140 = nameScope, _scope141 = nameScope, _scope142 = nameScope, _scope143 = nameScope, _scope144 = nameScope, _scope145 = nameScope, _scope146 = nameScope, _scope147 = nameScope, _scope148 = nameScope, _scope149 = nameScope,
                _scope150 = nameScope, _scope151 = nameScope, _scope152 = nameScope, _scope153 = nameScope, _scope154 = nameScope, _scope155 = nameScope, _scope156 = nameScope, _scope157 = nameScope, _scope158 = nameScope, _scope159 = nameScope,
                _scope160 = nameScope, _scope161 = nameScope, _scope162 = nameScope, _scope163 = nameScope,
                parentValues = new object[] { newsTemplate, this },
                root = this
            };
            ((ElementTemplate)newsTemplate).LoadTemplate = new global::System.Func<object>(newsLoader.LoadDataTemplate);
            Resources.Add("NewsTemplate", newsTemplate);

            var emergencyTemplate = new DataTemplate();
            var emergencyLoader = new HomePage.EmergencyTemplateLoader
            {
                _scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope, _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope,
                _scope10 = nameScope, _scope11 = nameScope, _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope, _scope18 = nameScope, _scope19 = nameScope,
                _scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope, _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
                _scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope, _scope36 = nameScope, _scope37 = nameScope, _scope38 = nameScope, _scope39 = nameScope,
                _scope40 = nameScope, _scope41 = nameScope, _scope42 = nameScope, _scope43 = nameScope, _scope44 = nameScope, _scope45 = nameScope, _scope46 = nameScope, _scope47 = nameScope, _scope48 = nameScope, _scope49 = nameScope,
                _scope50 = nameScope, _scope51 = nameScope, _scope52 = nameScope, _scope53 = nameScope, _scope54 = nameScope, _scope55 = nameScope, _scope56 = nameScope, _scope57 = nameScope, _scope58 = nameScope, _scope59 = nameScope,
                _scope60 = nameScope, _scope61 = nameScope, _scope62 = nameScope, _scope63 = nameScope, _scope64 = nameScope, _scope65 = nameScope, _scope66 = nameScope, _scope67 = nameScope, _scope68 = nameScope, _scope69 = nameScope,
                _scope70 = nameScope, _scope71 = nameScope, _scope72 = nameScope, _scope73 = nameScope, _scope74 = nameScope, _scope75 = nameScope, _scope76 = nameScope, _scope77 = nameScope, _scope78 = nameScope, _scope79 = nameScope,
                _scope80 = nameScope, _scope81 = nameScope, _scope82 = nameScope, _scope83 = nameScope, _scope84 = nameScope, _scope85 = nameScope, _scope86 = nameScope, _scope87 = nameScope, _scope88 = nameScope, _scope89 = nameScope,
                _scope90 = nameScope, _scope91 = nameScope, _scope92 = nameScope, _scope93 = nameScope, _scope94 = nameScope, _scope95 = nameScope, _scope96 = nameScope, _scope97 = nameScope, _scope98 = nameScope, _scope99 = nameScope,
                _scope100 = nameScope, _scope101 = nameScope, _scope102 = nameScope, _scope103 = nameScope, _scope104 = nameScope, _scope105 = nameScope, _scope106 = nameScope, _scope107 = nameScope, _scope108 = nameScope, _scope109 = nameScope,
                _scope110 = nameScope, _scope111 = nameScope, _scope112 = nameScope, _scope113 = nameScope, _scope114 = nameScope, _scope115 = nameScope, _scope116 = nameScope, _scope117 = nameScope, _scope118 = nameScope, _scope119 = nameScope,
                _scope120 = nameScope, _scope121 = nameScope, _scope122 = nameScope, _scope123 = nameScope, _scope124 = nameScope, _scope125 = nameScope, _scope126 = nameScope, _scope127 = nameScope, _scope128 = nameScope, _scope129 = nameScope,
                _scope130 = nameScope, _scope131 = nameScope, _scope132 = nameScope, _scope133 = nameScope, _scope134 = nameScope, _scope135 = nameScope, _scope136 = nameScope, _scope137 = nameScope, _scope138 = nameScope, _scope139 = nameScope,
                _scope140 = nameScope, _scope141 = nameScope, _scope142 = nameScope, _scope143 = nameScope, _scope144 = nameScope, _scope145 = nameScope, _scope146 = nameScope, _scope147 = nameScope, _scope148 = nameScope, _scope149 = nameScope,
                _scope150 = nameScope, _scope151 = nameScope, _scope152 = nameScope, _scope153 = nameScope, _scope154 = nameScope, _scope155 = nameScope, _scope156 = nameScope, _scope157 = nameScope, _scope158 = nameScope, _scope159 = nameScope,
                _scope160 = nameScope, _scope161 = nameScope, _scope162 = nameScope, _scope163 = nameScope,
                parentValues = new object[] { emergencyTemplate, this },
                root = this
            };
            ((ElementTemplate)emergencyTemplate).LoadTemplate = new global::System.Func<object>(emergencyLoader.LoadDataTemplate);
            Resources.Add("EmergencyTemplate", emergencyTemplate);

            var templateSelector = new DashboardCarouselTemplateSelector();
            templateSelector.Logo = logoTemplate;
            templateSelector.News = newsTemplate;
            templateSelector.Emergency = emergencyTemplate;
            Resources.Add("TemplateSelector", templateSelector);

            var appearingTrigger = new EventTrigger();
            appearingTrigger.Event = "Appearing";
            var beginAnimation = new BeginAnimation();
            beginAnimation.Animation = storyboard;
            appearingTrigger.Actions.Add(beginAnimation);
            Triggers.Add(appearingTrigger);

            titleGrid.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(new GridLength(54)), new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(54)));
            titleGrid.ColumnSpacing = 0.0;

            Grid.SetColumn(settingsButton, 0);
            settingsTap.SetBinding(TapGestureRecognizer.CommandProperty, "SettingsCommand");
            settingsButton.GestureRecognizers.Add(settingsTap);
            settingsIcon.Text = "\uf0c9";
            settingsIcon.FontSize = (double)FindResource("MainMenuIconFontsize");
            settingsIcon.SetValue(Label.FontFamilyProperty, FindResource("FontawesomeSolidPro"));
            settingsIcon.HorizontalOptions = LayoutOptions.Fill;
            settingsIcon.VerticalOptions = LayoutOptions.Fill;
            settingsIcon.HorizontalTextAlignment = TextAlignment.Center;
            settingsIcon.VerticalTextAlignment = TextAlignment.Center;
            settingsIcon.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            settingsButton.Children.Add(settingsIcon);
            titleGrid.Children.Add(settingsButton);

            Grid.SetColumn(nameLabel, 1);
            nameLabel.Margin = new Thickness(5, 0);
            nameLabel.SetBinding(Label.TextProperty, "Person.NameDisplay");
            nameLabel.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            nameLabel.FontSize = (double)FindResource("XLargeFontSize");
            nameLabel.FontFamily = "";
            nameLabel.VerticalOptions = LayoutOptions.Center;
            nameLabel.HorizontalOptions = LayoutOptions.Fill;
            nameLabel.HorizontalTextAlignment = TextAlignment.Start;
            titleGrid.Children.Add(nameLabel);

            Grid.SetColumn(notificationsButton, 2);
            notificationsButton.HorizontalOptions = LayoutOptions.Fill;
            notificationsButton.VerticalOptions = LayoutOptions.Fill;
            notificationsTap.SetBinding(TapGestureRecognizer.CommandProperty, "NotificationsCommand");
            notificationsButton.GestureRecognizers.Add(notificationsTap);
            Grid.SetColumn(notificationsIcon, 0);
            notificationsIcon.Text = "\uf0a2";
            notificationsIcon.FontSize = (double)FindResource("MainMenuIconFontsize");
            notificationsIcon.SetValue(Label.FontFamilyProperty, FindResource("FontawesomeRegularPro"));
            notificationsIcon.HorizontalOptions = LayoutOptions.Fill;
            notificationsIcon.VerticalOptions = LayoutOptions.Fill;
            notificationsIcon.VerticalTextAlignment = TextAlignment.Center;
            notificationsIcon.HorizontalTextAlignment = TextAlignment.Center;
            notificationsIcon.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            notificationsButton.Children.Add(notificationsIcon);

            Grid.SetColumn(notificationBadge, 0);
            notificationBadge.Scale = 0.5;
            notificationBadge.SetBinding(Badge.TextProperty, "UnreadNotificationCount");
            notificationBadge.SetDynamicResource(Badge.BackgroundColorProperty, "ComplementColor");
            notificationBadge.SetDynamicResource(Badge.TextColorProperty, "OverDarkTextColor");
            notificationBadge.HorizontalOptions = LayoutOptions.End;
            notificationBadge.VerticalOptions = LayoutOptions.Start;
            notificationBadge.TranslationX = 0.0;
            notificationBadge.TranslationY = 0.0;
            notificationsButton.Children.Add(notificationBadge);
            titleGrid.Children.Add(notificationsButton);
            Shell.SetTitleView(this, titleGrid);

            contentGrid.RowSpacing = 0.0;
            contentGrid.RowDefinitions.Add(new RowDefinition(new GridLength(45, GridUnitType.Star)));
            contentGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            contentGrid.RowDefinitions.Add(new RowDefinition(new GridLength(55, GridUnitType.Star)));

            Grid.SetRow(carouselContainer, 0);
            carouselContainer.SetValue(UXDivers.Mirimex.CardView.CornerRadiusProperty, new CornerRadius(0, 0, 40, 40));
            carouselContainer.SetDynamicResource(UXDivers.Mirimex.CardView.BackgroundColorProperty, "BasePageColor");
            carouselContainer.SetValue(UXDivers.Mirimex.CardView.HasShadowProperty, false);
            carouselContainer.Opacity = 0.0;
            carouselContainer.Margin = new Thickness(0, 0, 0, 10);
            carouselContainer.VerticalOptions = LayoutOptions.Fill;
            carouselContainer.SetValue(UXDivers.Mirimex.CardView.RowSpacingProperty, 6.0);

            carousel.IndicatorView = indicatorView;
            carousel.SetBinding(UXDivers.Mirimex.CarouselBase.ItemsSourceProperty, "DashboardItems");
            carousel.SetBinding(UXDivers.Mirimex.CarouselBase.LoopProperty, "EnableCarouselLoop");
            peekExtension.SetBinding(UXDivers.Mirimex.IfExtension.ConditionProperty, "EnableCarouselLoop");
            peekExtension.SetValue(UXDivers.Mirimex.IfExtension.ThenProperty, "0.05");
            peekExtension.SetValue(UXDivers.Mirimex.IfExtension.ElseProperty, "0");
            peekExtension.ResultType = typeof(double);
            var peekTarget = new SimpleValueTargetProvider(new object[] { carousel, carouselContainer, contentGrid, this }, UXDivers.Mirimex.Carousel.NextPeekPercentageProperty, new INameScope[] { nameScope, nameScope, nameScope, nameScope, nameScope }, false);
            var peekServices = new XamlServiceProvider();
            peekServices.Add(typeof(IProvideValueTarget), peekTarget);
            peekServices.Add(typeof(IReferenceProvider), peekTarget);
            var peekBinding = ((IMarkupExtension<Binding>)peekExtension).ProvideValue(peekServices);
            carousel.SetBinding(UXDivers.Mirimex.Carousel.NextPeekPercentageProperty, peekBinding);
            carousel.Margin = new Thickness(0, 0, 0, 35);
            carousel.SetValue(Microsoft.Maui.Controls.Layout.PaddingProperty, new Thickness(0, 10, 0, 0));
            carousel.SetValue(UXDivers.Mirimex.CarouselBase.ItemTemplateProperty, templateSelector);
            carouselContainer.Children.Add(carousel);

            indicatorView.Margin = new Thickness(0, 0, 0, 30);
            indicatorView.VerticalOptions = LayoutOptions.End;
            indicatorView.HorizontalOptions = LayoutOptions.Center;
            indicatorView.SetDynamicResource(IndicatorView.IndicatorColorProperty, "DashboardIndicatorColor");
            indicatorView.SetDynamicResource(IndicatorView.SelectedIndicatorColorProperty, "AccentColor");
            carouselContainer.Children.Add(indicatorView);
            contentGrid.Children.Add(carouselContainer);

            // The upgrade prompt: shown while the school's current app version is newer than this one.
            var upgradeButton = new Button { Text = ErrorMessages.AppUpdateRequired().Message, Margin = new Thickness(20, 0, 20, 10) };
            Grid.SetRow(upgradeButton, 1);
            upgradeButton.SetBinding(VisualElement.IsVisibleProperty, "ShowVersionWarning");
            upgradeButton.SetBinding(Button.CommandProperty, "UpgradeCommand");
            contentGrid.Children.Add(upgradeButton);

            Grid.SetRow(menuList, 2);
            menuList.SetBinding(ItemsView.ItemsSourceProperty, "MenuItems");
            menuList.SetBinding(SelectableItemsView.SelectedItemProperty, new Binding("SelectedMenuItem", BindingMode.TwoWay));
            menuList.SelectionMode = SelectionMode.Single;
            var menuItemTemplate = new DataTemplate();
            var menuItemLoader = new HomePage.MenuItemTemplateLoader
            {
                _scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope, _scope4 = nameScope, _scope5 = nameScope, _scope6 = nameScope, _scope7 = nameScope, _scope8 = nameScope, _scope9 = nameScope,
                _scope10 = nameScope, _scope11 = nameScope, _scope12 = nameScope, _scope13 = nameScope, _scope14 = nameScope, _scope15 = nameScope, _scope16 = nameScope, _scope17 = nameScope, _scope18 = nameScope, _scope19 = nameScope,
                _scope20 = nameScope, _scope21 = nameScope, _scope22 = nameScope, _scope23 = nameScope, _scope24 = nameScope, _scope25 = nameScope, _scope26 = nameScope, _scope27 = nameScope, _scope28 = nameScope, _scope29 = nameScope,
                _scope30 = nameScope, _scope31 = nameScope, _scope32 = nameScope, _scope33 = nameScope, _scope34 = nameScope, _scope35 = nameScope, _scope36 = nameScope, _scope37 = nameScope, _scope38 = nameScope, _scope39 = nameScope,
                _scope40 = nameScope, _scope41 = nameScope, _scope42 = nameScope, _scope43 = nameScope, _scope44 = nameScope, _scope45 = nameScope, _scope46 = nameScope, _scope47 = nameScope, _scope48 = nameScope, _scope49 = nameScope,
                _scope50 = nameScope, _scope51 = nameScope, _scope52 = nameScope, _scope53 = nameScope, _scope54 = nameScope, _scope55 = nameScope, _scope56 = nameScope, _scope57 = nameScope, _scope58 = nameScope, _scope59 = nameScope,
                _scope60 = nameScope, _scope61 = nameScope, _scope62 = nameScope, _scope63 = nameScope, _scope64 = nameScope, _scope65 = nameScope, _scope66 = nameScope, _scope67 = nameScope, _scope68 = nameScope, _scope69 = nameScope,
                _scope70 = nameScope, _scope71 = nameScope, _scope72 = nameScope, _scope73 = nameScope, _scope74 = nameScope, _scope75 = nameScope, _scope76 = nameScope, _scope77 = nameScope, _scope78 = nameScope, _scope79 = nameScope,
                _scope80 = nameScope, _scope81 = nameScope, _scope82 = nameScope, _scope83 = nameScope, _scope84 = nameScope, _scope85 = nameScope, _scope86 = nameScope, _scope87 = nameScope, _scope88 = nameScope, _scope89 = nameScope,
                _scope90 = nameScope, _scope91 = nameScope, _scope92 = nameScope, _scope93 = nameScope, _scope94 = nameScope, _scope95 = nameScope, _scope96 = nameScope, _scope97 = nameScope, _scope98 = nameScope, _scope99 = nameScope,
                _scope100 = nameScope, _scope101 = nameScope, _scope102 = nameScope, _scope103 = nameScope, _scope104 = nameScope, _scope105 = nameScope, _scope106 = nameScope, _scope107 = nameScope, _scope108 = nameScope, _scope109 = nameScope,
                _scope110 = nameScope, _scope111 = nameScope, _scope112 = nameScope, _scope113 = nameScope, _scope114 = nameScope, _scope115 = nameScope, _scope116 = nameScope, _scope117 = nameScope, _scope118 = nameScope, _scope119 = nameScope,
                _scope120 = nameScope, _scope121 = nameScope, _scope122 = nameScope, _scope123 = nameScope, _scope124 = nameScope, _scope125 = nameScope, _scope126 = nameScope, _scope127 = nameScope, _scope128 = nameScope, _scope129 = nameScope,
                _scope130 = nameScope, _scope131 = nameScope, _scope132 = nameScope, _scope133 = nameScope, _scope134 = nameScope, _scope135 = nameScope, _scope136 = nameScope, _scope137 = nameScope, _scope138 = nameScope, _scope139 = nameScope,
                _scope140 = nameScope, _scope141 = nameScope, _scope142 = nameScope, _scope143 = nameScope, _scope144 = nameScope, _scope145 = nameScope, _scope146 = nameScope, _scope147 = nameScope, _scope148 = nameScope, _scope149 = nameScope,
                _scope150 = nameScope, _scope151 = nameScope, _scope152 = nameScope, _scope153 = nameScope, _scope154 = nameScope, _scope155 = nameScope, _scope156 = nameScope, _scope157 = nameScope, _scope158 = nameScope, _scope159 = nameScope,
                _scope160 = nameScope, _scope161 = nameScope, _scope162 = nameScope, _scope163 = nameScope,
                parentValues = new object[] { menuItemTemplate, menuList, contentGrid, this },
                root = this
            };
            ((ElementTemplate)menuItemTemplate).LoadTemplate = new global::System.Func<object>(menuItemLoader.LoadDataTemplate);
            menuList.ItemTemplate = menuItemTemplate;
            contentGrid.Children.Add(menuList);
            Content = contentGrid;
        }

        /// <summary>
        /// These reference fields are set in InitializeComponent and registered in the name scope
        /// under the same names.
        /// </summary>
        private HomePage homePage;
        private UXDivers.Mirimex.CardView carouselContainer;
        private UXDivers.Mirimex.Carousel carousel;
        private IndicatorView indicatorView;
        private CollectionView menuList;

        /// <summary>
        /// InitializeComponent runs first so the bindings exist before the view model arrives;
        /// setting BindingContext then resolves them all at once.
        /// </summary>
        public HomePage(HomePageModel vm)
        {
            InitializeComponent();
            BindingContext = vm;
        }

        /// <summary>
        /// What InitializeComponent hands each template loader: the page's name scope, the
        /// objects above the template and the page.
        /// </summary>
        private abstract class TemplateLoader
        {
            internal NameScope _scope0, _scope1, _scope2, _scope3, _scope4, _scope5, _scope6, _scope7, _scope8, _scope9, _scope10, _scope11, _scope12, _scope13, _scope14, _scope15, _scope16, _scope17, _scope18, _scope19, _scope20, _scope21, _scope22, _scope23, _scope24, _scope25, _scope26, _scope27, _scope28, _scope29, _scope30, _scope31, _scope32, _scope33, _scope34, _scope35, _scope36, _scope37, _scope38, _scope39, _scope40, _scope41, _scope42, _scope43, _scope44, _scope45, _scope46, _scope47, _scope48, _scope49, _scope50, _scope51, _scope52, _scope53, _scope54, _scope55, _scope56, _scope57, _scope58, _scope59, _scope60, _scope61, _scope62, _scope63, _scope64, _scope65, _scope66, _scope67, _scope68, _scope69, _scope70, _scope71, _scope72, _scope73, _scope74, _scope75, _scope76, _scope77, _scope78, _scope79, _scope80, _scope81, _scope82, _scope83, _scope84, _scope85, _scope86, _scope87, _scope88, _scope89, _scope90, _scope91, _scope92, _scope93, _scope94, _scope95, _scope96, _scope97, _scope98, _scope99, _scope100, _scope101, _scope102, _scope103, _scope104, _scope105, _scope106, _scope107, _scope108, _scope109, _scope110, _scope111, _scope112, _scope113, _scope114, _scope115, _scope116, _scope117, _scope118, _scope119, _scope120, _scope121, _scope122, _scope123, _scope124, _scope125, _scope126, _scope127, _scope128, _scope129, _scope130, _scope131, _scope132, _scope133, _scope134, _scope135, _scope136, _scope137, _scope138, _scope139, _scope140, _scope141, _scope142, _scope143, _scope144, _scope145, _scope146, _scope147, _scope148, _scope149, _scope150, _scope151, _scope152, _scope153, _scope154, _scope155, _scope156, _scope157, _scope158, _scope159, _scope160, _scope161, _scope162, _scope163;
            /// <summary>
            /// The template first, then its ancestors up to the page; for menu items that is
            /// template, menuList, contentGrid, page.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// The page itself: the emergency tap binds through it, and news cards are built by its
            /// LoadDataTemplate.
            /// </summary>
            internal HomePage root;
        }

        /// <summary>
        /// The school's logo on its theme colour.
        /// </summary>
        private sealed class LogoTemplateLoader : TemplateLoader
        {
            /// <summary>
            /// The template runs this once per carousel item, so each item gets its own view tree
            /// bound to that DashboardItem.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var logo = new Image { Aspect = Aspect.AspectFit, Margin = new Thickness(30) };
                logo.SetBinding(Image.SourceProperty, nameof(DashboardItem.ImageUri));
                var card = new Grid { Margin = new Thickness(10), Children = { logo } };
                card.SetValue(UXDivers.Mirimex.Effects.CornerRadiusProperty, new CornerRadius(30));
                // The card's colour comes from the item, not from a theme resource, so each
                // school's card keeps its own colour.
                card.SetBinding(VisualElement.BackgroundColorProperty, nameof(DashboardItem.DarkColor));
                // The outer grid's bottom margin of 10 keeps the card clear of the indicator dots.
                return new Grid { Margin = new Thickness(0, 0, 0, 10), Children = { card } };
            }
        }

        private sealed class NewsTemplateLoader : TemplateLoader
        {
            /// <summary>
            /// News cards are not built here; the call goes to the page's own LoadDataTemplate.
            /// </summary>
            internal object LoadDataTemplate() => root.LoadDataTemplate();
        }

        /// <summary>
        /// The emergency card; a tap opens the emergency page.
        /// </summary>
        private sealed class EmergencyTemplateLoader : TemplateLoader
        {
            internal object LoadDataTemplate()
            {
                var icon = new UXDivers.Mirimex.RoundedIcon { HeightRequest = 96, WidthRequest = 96, HorizontalOptions = LayoutOptions.Start };
                icon.SetBinding(UXDivers.Mirimex.RoundedIcon.IconTextProperty, nameof(DashboardItem.Icon));
                icon.SetDynamicResource(UXDivers.Mirimex.RoundedIcon.IconColorProperty, "DashboardIconColor");
                var name = new Label { FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };
                Grid.SetRow(name, 1);
                name.SetBinding(Label.TextProperty, nameof(DashboardItem.Name));
                name.SetDynamicResource(Label.TextColorProperty, "OverDarkTextColor");
                var card = new Grid
                {
                    Margin = new Thickness(10),
                    Padding = new Thickness(30),
                    RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) },
                    Children = { icon, name }
                };
                card.SetBinding(VisualElement.BackgroundColorProperty, nameof(DashboardItem.DarkColor));
                var tap = new TapGestureRecognizer();
                // The card's BindingContext is the DashboardItem, which has no command. So the
                // binding uses the page as its source and reads EmergencyCommand from the page's
                // view model.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EmergencyCommand", source: root));
                card.GestureRecognizers.Add(tap);
                return new Grid { Margin = new Thickness(0, 0, 0, 10), Children = { card } };
            }
        }

        private sealed class MenuItemTemplateLoader : TemplateLoader
        {
            /// <summary>
            /// A new DataTemplate is built on each call and its content taken. Every menu item
            /// therefore gets a fresh NavigationCardsListItemTemplate, with its height set for
            /// phone or tablet.
            /// </summary>
            internal object LoadDataTemplate() => CreateNavigationCardsItemTemplate().CreateContent();
        }
    }
}
