/*
 * Builds the intervention detail page in code: a two-row grid with a header showing the bound
 * image, or a placeholder glyph when there is none, above a details panel. Each details section
 * shows or hides through bindings to Has/Is flags under Intervention. Helper methods build the
 * repeated rows, labels and separators. OrientationValue turns a phone/tablet pair into a
 * font-size binding. FindStaticResource looks keys up in page resources first, then in application
 * resources.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using UXDivers.Mirimex;

namespace MellaLio.Mobile;

public partial class SchoolInterventionPage : BasePage
{
    /// <summary>
    /// Resources is assigned first because the placeholder's visibility binding fetches
    /// InverseBoolConverter through FindStaticResource.
    /// </summary>
    private void InitializeComponent()
    {
        Resources = new ResourceDictionary
        {
            { "InverseBoolConverter", new NegateBooleanConverter() }
        };

        SetValue(MirimexNavigationPage.BarTypeProperty, MirimexNavigationPage.BarType.Bar);
        this.SetDynamicResource(MirimexNavigationPage.BarBackgroundColorProperty, "BasePageColor");
        this.SetDynamicResource(MirimexNavigationPage.BarTextColorProperty, "AccentColor");
        this.SetDynamicResource(Shell.BackgroundColorProperty, "BasePageColor");
        this.SetBinding(TitleProperty, "Intervention.Name");

        var root = new Grid
        {
            RowSpacing = 0,
            VerticalOptions = LayoutOptions.Fill,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star))
        };

        // Header with picture, or an icon when there is no picture
        var header = new Grid();

        var headerBackground = new BoxView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        headerBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "BasePageColor");
        headerBackground.CornerRadius = new CornerRadius(0, 0, 40, 40);
        header.Children.Add(headerBackground);

        var image = new CachedImage
        {
            Margin = new Thickness(20),
            FadeAnimationEnabled = true
        };
        image.SetBinding(CachedImage.SourceProperty, "Intervention.ImageUri");
        image.Aspect = Aspect.AspectFit;
        image.SetBinding(VisualElement.IsVisibleProperty, "Intervention.HasImage");
        header.Children.Add(image);

        var placeholderIcon = new Label { Text = "\uF1CD" };
        placeholderIcon.SetValue(VisualElement.StyleProperty, FindStaticResource("FontIconFARegular"));
        placeholderIcon.FontSize = 100;
        placeholderIcon.SetDynamicResource(Label.TextColorProperty, "AccentColor");
        placeholderIcon.VerticalOptions = LayoutOptions.CenterAndExpand;
        placeholderIcon.HorizontalOptions = LayoutOptions.Center;
        placeholderIcon.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("Intervention.HasImage", converter: (IValueConverter)FindStaticResource("InverseBoolConverter")));
        header.Children.Add(placeholderIcon);

        root.Children.Add(header);

        // Details
        var details = new Grid
        {
            Margin = new Thickness(20, 15),
            VerticalOptions = LayoutOptions.StartAndExpand,
            RowSpacing = 5,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star))
        };
        Grid.SetRow(details, 1);
        details.SetValue(UXDivers.Mirimex.Effects.ApplyIOSSafeAreaAsPaddingProperty, IOSSafeArea.Top);
        details.SetBinding(VisualElement.IsVisibleProperty, "ShowDetails");

        var nameLabel = new Label();
        nameLabel.SetBinding(Label.TextProperty, "Intervention.Name");
        nameLabel.SetBinding(Label.FontSizeProperty, OrientationValue(nameLabel, Label.FontSizeProperty, 18, 28));
        nameLabel.FontAttributes = FontAttributes.Bold;
        nameLabel.HorizontalOptions = LayoutOptions.Start;
        nameLabel.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
        details.Children.Add(nameLabel);

        var pointsTag = new Tag();
        Grid.SetRow(pointsTag, 1);
        pointsTag.SetValue(VisualElement.StyleProperty, FindStaticResource("TagLabelStyle"));
        pointsTag.SetValue(Tag.IconProperty, "\uF559");
        pointsTag.SetBinding(Tag.TextProperty, "Intervention.PointValueDisplay");
        pointsTag.HorizontalOptions = LayoutOptions.Start;
        pointsTag.SetBinding(VisualElement.IsVisibleProperty, "Intervention.HasPointValue");
        details.Children.Add(pointsTag);

        var locationText = CreateLocationRow("Intervention.HasLocationText", "Intervention.LocationText");
        details.Children.Add(locationText);

        var schoolLocation = CreateLocationRow("Intervention.HasSchoolLocation", "Intervention.LocationName");
        var mapTap = new TapGestureRecognizer();
        mapTap.SetBinding(TapGestureRecognizer.CommandProperty, "MapCommand");
        schoolLocation.GestureRecognizers.Add(mapTap);
        details.Children.Add(schoolLocation);

        var scrollView = new ScrollView { Padding = new Thickness(0, 10) };
        Grid.SetRow(scrollView, 3);

        var content = new StackLayout { Spacing = 15 };

        var oneTimeRow = new StackLayout { Orientation = StackOrientation.Horizontal };
        oneTimeRow.SetBinding(VisualElement.IsVisibleProperty, "Intervention.IsOneTime");
        oneTimeRow.Children.Add(CreateDetailLabel("Intervention.DateDisplay"));
        oneTimeRow.Children.Add(CreateDetailLabel("Intervention.TimeDisplay"));
        content.Children.Add(oneTimeRow);

        var repeatingTime = CreateDetailLabel("Intervention.TimeDisplay");
        repeatingTime.SetBinding(VisualElement.IsVisibleProperty, "Intervention.HasRepeatingTime");
        content.Children.Add(repeatingTime);

        var notesSection = new StackLayout();
        notesSection.SetBinding(VisualElement.IsVisibleProperty, "Intervention.HasNotes");
        notesSection.Children.Add(CreateSeparator());
        notesSection.Children.Add(CreateSectionTitle("Notes"));
        notesSection.Children.Add(CreateDetailLabel("Intervention.Notes"));
        content.Children.Add(notesSection);

        var description = CreateDetailLabel("Intervention.Description");
        description.SetBinding(VisualElement.IsVisibleProperty, "Intervention.HasDescription");
        content.Children.Add(description);

        var link = new Label();
        link.SetValue(VisualElement.StyleProperty, FindStaticResource("LinkLabelStyle"));
        link.SetBinding(Label.TextProperty, "Intervention.LinkDisplay");
        link.SetBinding(VisualElement.IsVisibleProperty, "Intervention.HasLink");
        var linkTap = new TapGestureRecognizer();
        linkTap.SetBinding(TapGestureRecognizer.CommandProperty, "LinkCommand");
        link.GestureRecognizers.Add(linkTap);
        content.Children.Add(link);

        var contactSection = new StackLayout();
        contactSection.SetBinding(VisualElement.IsVisibleProperty, "Intervention.IsContactAvailable");
        contactSection.Children.Add(CreateSeparator());
        contactSection.Children.Add(CreateSectionTitle("Contact"));

        var contactName = CreateDetailLabel("Intervention.Contact.Name");
        contactName.SetBinding(VisualElement.IsVisibleProperty, "Intervention.Contact.HasName");
        contactSection.Children.Add(contactName);

        var contactEmail = CreateDetailLabel("Intervention.Contact.EmailAddress");
        contactEmail.SetBinding(VisualElement.IsVisibleProperty, "Intervention.Contact.HasEmailAddress");
        contactSection.Children.Add(contactEmail);

        var contactPhone = CreateDetailLabel("Intervention.Contact.PhoneNumber");
        contactPhone.SetBinding(VisualElement.IsVisibleProperty, "Intervention.Contact.HasPhoneNumber");
        contactSection.Children.Add(contactPhone);

        content.Children.Add(contactSection);

        scrollView.Content = content;
        details.Children.Add(scrollView);
        root.Children.Add(details);

        Content = root;
    }

    private StackLayout CreateLocationRow(string visiblePath, string textPath)
    {
        var row = new StackLayout
        {
            Margin = new Thickness(0, 10),
            Orientation = StackOrientation.Horizontal
        };
        // Every row this method returns is placed in grid row 2, so the two location rows share
        // that row and their visibility bindings decide which shows.
        Grid.SetRow(row, 2);
        row.SetBinding(VisualElement.IsVisibleProperty, visiblePath);

        var icon = new Label { Text = "\uF3C5" };
        icon.SetValue(VisualElement.StyleProperty, FindStaticResource("FontIconFARegular"));
        icon.SetValue(Label.TextColorProperty, FindStaticResource("AccentColor"));
        icon.VerticalOptions = LayoutOptions.Center;
        icon.HorizontalOptions = LayoutOptions.Start;
        // Font size is 14 on phones and 20 on tablets.
        icon.FontSize = new OnIdiom<double> { Phone = 14, Tablet = 20 };
        row.Children.Add(icon);

        var text = new Label { Margin = new Thickness(5, 0) };
        text.SetBinding(Label.TextProperty, textPath);
        text.SetBinding(Label.FontSizeProperty, OrientationValue(text, Label.FontSizeProperty, 14, 20));
        text.HorizontalOptions = LayoutOptions.Start;
        text.SetDynamicResource(Label.TextColorProperty, "AccentColor");
        row.Children.Add(text);

        return row;
    }

    private static Label CreateDetailLabel(string textPath)
    {
        var label = new Label();
        label.SetBinding(Label.TextProperty, textPath);
        label.HorizontalOptions = LayoutOptions.Fill;
        label.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
        label.SetBinding(Label.FontSizeProperty, OrientationValue(label, Label.FontSizeProperty, 14, 18));
        return label;
    }

    private static Label CreateSectionTitle(string text)
    {
        var label = new Label
        {
            Text = text,
            HorizontalOptions = LayoutOptions.Fill
        };
        label.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
        label.SetBinding(Label.FontSizeProperty, OrientationValue(label, Label.FontSizeProperty, 14, 18));
        label.FontAttributes = FontAttributes.Bold;
        return label;
    }

    private static BoxView CreateSeparator()
    {
        var line = new BoxView();
        line.SetDynamicResource(VisualElement.StyleProperty, "Horizontal1ptLineStyle");
        line.VerticalOptions = LayoutOptions.End;
        return line;
    }

    /// <summary>
    /// Portrait and landscape get the same value for each device type, so the size varies only by
    /// idiom; for example (14, 18) yields 14 on a phone in either orientation and 18 on a tablet.
    /// </summary>
    private static BindingBase OrientationValue(BindableObject target, BindableProperty property, double phone, double tablet)
    {
        var extension = new OnOrientationDoubleExtension();
        extension.SetValue(OnOrientationStructExtension<double>.PortraitPhoneProperty, phone);
        extension.SetValue(OnOrientationStructExtension<double>.LandscapePhoneProperty, phone);
        extension.SetValue(OnOrientationStructExtension<double>.PortraitTabletProperty, tablet);
        extension.SetValue(OnOrientationStructExtension<double>.LandscapeTabletProperty, tablet);
        // ProvideValue is handed a ValueTarget so the extension can learn which object and
        // property the binding is for.
        return ((IMarkupExtension<Binding>)extension).ProvideValue(new ValueTarget(target, property));
    }

    private object FindStaticResource(string key)
    {
        // When neither dictionary holds the key, the method throws KeyNotFoundException instead of
        // returning null.
        if (Resources != null && Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }

    private sealed class ValueTarget : IProvideValueTarget, IServiceProvider
    {
        public ValueTarget(object targetObject, object targetProperty)
        {
            TargetObject = targetObject;
            TargetProperty = targetProperty;
        }

        public object TargetObject { get; }

        public object TargetProperty { get; }

        public object GetService(Type serviceType)
        {
            // Only IProvideValueTarget is served; every other service type gets null.
            return serviceType == typeof(IProvideValueTarget) ? this : null;
        }
    }
}
