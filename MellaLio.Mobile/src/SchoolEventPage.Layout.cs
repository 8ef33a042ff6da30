/*
 * Builds the school event page in code. InitializeComponent sets page resources and the navigation
 * bar look, then places a header grid and a details grid in two equal star rows. Every shown value
 * comes from bindings against the page's binding context: Event paths, plus ShowDetails,
 * MapCommand and LinkCommand. Most sections switch on paired Has or Is boolean paths. Small static
 * factories give labels a shared look, and FindStaticResource looks up keys in the page and then
 * the application resources.
 */
using FFImageLoading.Maui;
using Microsoft.Maui.Controls.Xaml;
using UXDivers.Mirimex;

namespace MellaLio.Mobile;

public partial class SchoolEventPage : BasePage
{
	/// <summary>
	/// Resources is assigned before any child is built because CreateHeader fetches
	/// InverseBoolConverter through FindStaticResource, and that key is only added to the page
	/// dictionary here.
	/// </summary>
	private void InitializeComponent()
	{
		Resources = new ResourceDictionary();
		Resources.Add("InverseBoolConverter", new NegateBooleanConverter());

		SetValue(MirimexNavigationPage.BarTypeProperty, MirimexNavigationPage.BarType.Transparent);
		SetDynamicResource(MirimexNavigationPage.BarBackgroundColorProperty, "BasePageColor");
		SetDynamicResource(MirimexNavigationPage.BarTextColorProperty, "AccentColor");
		SetDynamicResource(Shell.BackgroundColorProperty, "BasePageColor");
		this.SetBinding(Page.TitleProperty, "Event.Name");

		var rootGrid = new Grid
		{
			RowSpacing = 0,
			VerticalOptions = LayoutOptions.Fill,
			RowDefinitions =
			{
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Star)
			}
		};

		rootGrid.Children.Add(CreateHeader());
		rootGrid.Children.Add(CreateDetails());

		Content = rootGrid;
	}

	/// <summary>
	/// Layers three children in one grid cell: a background box, the event image and a placeholder
	/// icon. The image binds visibility to Event.HasImage directly. The icon binds it through the
	/// converter registered as InverseBoolConverter.
	/// </summary>
	private Grid CreateHeader()
	{
		var headerGrid = new Grid();

		// Only the two bottom corners are rounded, at radius 40.
		var headerBackground = new BoxView
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill,
			CornerRadius = new CornerRadius(0, 0, 40, 40)
		};
		// A dynamic resource keeps the colour in step if the BasePageColor resource changes later.
		headerBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "BasePageColor");
		headerGrid.Children.Add(headerBackground);

		var eventImage = new CachedImage
		{
			Margin = new Thickness(20),
			FadeAnimationEnabled = true,
			Aspect = Aspect.AspectFit
		};
		eventImage.SetBinding(CachedImage.SourceProperty, "Event.ImageUri");
		eventImage.SetBinding(VisualElement.IsVisibleProperty, "Event.HasImage");
		headerGrid.Children.Add(eventImage);

		var placeholderIcon = new Label
		{
			Text = "\uF133",
			FontSize = 100,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.Center
		};
		// FindStaticResource returns null when neither dictionary holds the key, so the style is
		// then set to null.
		placeholderIcon.SetValue(VisualElement.StyleProperty, FindStaticResource("FontIconFARegular"));
		placeholderIcon.SetDynamicResource(Label.TextColorProperty, "AccentColor");
		placeholderIcon.SetBinding(VisualElement.IsVisibleProperty,
			new Binding("Event.HasImage", converter: (IValueConverter)FindStaticResource("InverseBoolConverter")));
		headerGrid.Children.Add(placeholderIcon);

		return headerGrid;
	}

	/// <summary>
	/// The first three Auto rows hold the name, the points tag and the location rows. The Star row
	/// gets the remaining height for the scrolling content.
	/// </summary>
	private Grid CreateDetails()
	{
		var detailsGrid = new Grid
		{
			Margin = new Thickness(20, 15),
			VerticalOptions = LayoutOptions.StartAndExpand,
			RowSpacing = 5,
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star)
			}
		};
		// Puts the grid in row 1 of the root grid, under the header, which stays in row 0.
		Grid.SetRow(detailsGrid, 1);
		detailsGrid.SetValue(UXDivers.Mirimex.Effects.ApplyIOSSafeAreaAsPaddingProperty, IOSSafeArea.Left | IOSSafeArea.Right);
		// When ShowDetails is false the whole details grid is hidden, scroll content included.
		detailsGrid.SetBinding(VisualElement.IsVisibleProperty, "ShowDetails");

		var nameLabel = new Label
		{
			FontAttributes = FontAttributes.Bold,
			HorizontalOptions = LayoutOptions.Start
		};
		nameLabel.SetBinding(Label.TextProperty, "Event.Name");
		SetOrientationFontSize(nameLabel, 18, 28);
		nameLabel.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
		detailsGrid.Children.Add(nameLabel);

		var pointsTag = new Tag
		{
			HorizontalOptions = LayoutOptions.Start
		};
		Grid.SetRow(pointsTag, 1);
		pointsTag.SetValue(VisualElement.StyleProperty, FindStaticResource("TagLabelStyle"));
		pointsTag.SetValue(Tag.IconProperty, "\uF559");
		pointsTag.SetBinding(Tag.TextProperty, "Event.PointValueDisplay");
		pointsTag.SetBinding(VisualElement.IsVisibleProperty, "Event.HasPointValue");
		detailsGrid.Children.Add(pointsTag);

		// Both location rows come out of CreateLocationRow, so both sit in row 2. Only the school
		// location row gets a tap recognizer, whose command binds to MapCommand.
		detailsGrid.Children.Add(CreateLocationRow("Event.HasLocationText", "Event.LocationText"));

		var schoolLocationRow = CreateLocationRow("Event.HasSchoolLocation", "Event.LocationName");
		var mapTap = new TapGestureRecognizer();
		mapTap.SetBinding(TapGestureRecognizer.CommandProperty, "MapCommand");
		schoolLocationRow.GestureRecognizers.Add(mapTap);
		detailsGrid.Children.Add(schoolLocationRow);

		var scrollView = new ScrollView
		{
			Padding = new Thickness(0, 10)
		};
		Grid.SetRow(scrollView, 3);

		var detailsStack = new StackLayout
		{
			Spacing = 15
		};

		// Date and time appear side by side only when Event.IsOneTime is true. The label after
		// this stack shows the same TimeDisplay path alone, under Event.HasRepeatingTime.
		var dateTimeStack = new StackLayout
		{
			Orientation = StackOrientation.Horizontal
		};
		dateTimeStack.SetBinding(VisualElement.IsVisibleProperty, "Event.IsOneTime");
		dateTimeStack.Children.Add(CreateBoundTextLabel("Event.DateDisplay"));
		dateTimeStack.Children.Add(CreateBoundTextLabel("Event.TimeDisplay"));
		detailsStack.Children.Add(dateTimeStack);

		var repeatingTimeLabel = CreateBoundTextLabel("Event.TimeDisplay");
		repeatingTimeLabel.SetBinding(VisualElement.IsVisibleProperty, "Event.HasRepeatingTime");
		detailsStack.Children.Add(repeatingTimeLabel);

		var notesStack = new StackLayout();
		notesStack.SetBinding(VisualElement.IsVisibleProperty, "Event.HasNotes");
		notesStack.Children.Add(CreateSeparator());
		notesStack.Children.Add(CreateSectionHeader("Notes"));
		notesStack.Children.Add(CreateBoundTextLabel("Event.Notes"));
		detailsStack.Children.Add(notesStack);

		var descriptionLabel = CreateBoundTextLabel("Event.Description");
		descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, "Event.HasDescription");
		detailsStack.Children.Add(descriptionLabel);

		var linkLabel = new Label();
		linkLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("LinkLabelStyle"));
		linkLabel.SetBinding(Label.TextProperty, "Event.LinkDisplay");
		linkLabel.SetBinding(VisualElement.IsVisibleProperty, "Event.HasLink");
		var linkTap = new TapGestureRecognizer();
		linkTap.SetBinding(TapGestureRecognizer.CommandProperty, "LinkCommand");
		linkLabel.GestureRecognizers.Add(linkTap);
		detailsStack.Children.Add(linkLabel);

		// The contact section is shown or hidden as a whole by IsContactAvailable. Each of its
		// name, email and phone lines is also hidden by its own Has flag.
		var contactStack = new StackLayout();
		contactStack.SetBinding(VisualElement.IsVisibleProperty, "Event.IsContactAvailable");
		contactStack.Children.Add(CreateSeparator());
		contactStack.Children.Add(CreateSectionHeader("Contact"));

		var contactNameLabel = CreateBoundTextLabel("Event.Contact.Name");
		contactNameLabel.SetBinding(VisualElement.IsVisibleProperty, "Event.Contact.HasName");
		contactStack.Children.Add(contactNameLabel);

		var contactEmailLabel = CreateBoundTextLabel("Event.Contact.EmailAddress");
		contactEmailLabel.SetBinding(VisualElement.IsVisibleProperty, "Event.Contact.HasEmailAddress");
		contactStack.Children.Add(contactEmailLabel);

		var contactPhoneLabel = CreateBoundTextLabel("Event.Contact.PhoneNumber");
		contactPhoneLabel.SetBinding(VisualElement.IsVisibleProperty, "Event.Contact.HasPhoneNumber");
		contactStack.Children.Add(contactPhoneLabel);

		detailsStack.Children.Add(contactStack);

		scrollView.Content = detailsStack;
		detailsGrid.Children.Add(scrollView);

		return detailsGrid;
	}

	/// <summary>
	/// Builds an icon-and-text row placed in grid row 2. The row's visibility binds to
	/// visibilityPath and the text binds to textPath, and both paths resolve against the binding
	/// context.
	/// </summary>
	private StackLayout CreateLocationRow(string visibilityPath, string textPath)
	{
		var row = new StackLayout
		{
			Margin = new Thickness(0, 10),
			Orientation = StackOrientation.Horizontal
		};
		Grid.SetRow(row, 2);
		row.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);

		var icon = new Label
		{
			Text = "\uF3C5",
			VerticalOptions = LayoutOptions.Center,
			HorizontalOptions = LayoutOptions.Start,
			FontSize = new OnIdiom<double> { Phone = 14, Tablet = 20 }
		};
		icon.SetValue(VisualElement.StyleProperty, FindStaticResource("FontIconFARegular"));
		icon.SetValue(Label.TextColorProperty, FindStaticResource("AccentColor"));
		row.Children.Add(icon);

		var text = new Label
		{
			Margin = new Thickness(5, 0),
			HorizontalOptions = LayoutOptions.Start
		};
		text.SetBinding(Label.TextProperty, textPath);
		SetOrientationFontSize(text, 14, 20);
		text.SetDynamicResource(Label.TextColorProperty, "AccentColor");
		row.Children.Add(text);

		return row;
	}

	/// <summary>
	/// The line's look comes wholly from the Horizontal1ptLineStyle dynamic resource; only End
	/// vertical alignment is set here.
	/// </summary>
	private static BoxView CreateSeparator()
	{
		var separator = new BoxView
		{
			VerticalOptions = LayoutOptions.End
		};
		separator.SetDynamicResource(VisualElement.StyleProperty, "Horizontal1ptLineStyle");
		return separator;
	}

	/// <summary>
	/// Fixed bold text on top of the common label base.
	/// </summary>
	private static Label CreateSectionHeader(string text)
	{
		var header = CreateTextLabel();
		header.Text = text;
		header.FontAttributes = FontAttributes.Bold;
		return header;
	}

	/// <summary>
	/// Common label whose text binds to the given path.
	/// </summary>
	private static Label CreateBoundTextLabel(string path)
	{
		var label = CreateTextLabel();
		label.SetBinding(Label.TextProperty, path);
		return label;
	}

	/// <summary>
	/// Base for every text label: full width, BaseTextColor, and size 14 on phones and 18 on
	/// tablets.
	/// </summary>
	private static Label CreateTextLabel()
	{
		var label = new Label
		{
			HorizontalOptions = LayoutOptions.Fill
		};
		label.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
		SetOrientationFontSize(label, 14, 18);
		return label;
	}

	/// <summary>
	/// Gives phones phoneSize and tablets tabletSize, the same in both orientations. For example,
	/// (label, 14, 18) sets 14 in portrait and landscape on a phone and 18 in both on a tablet. The
	/// extension is turned into a Binding by hand and set on FontSize.
	/// </summary>
	private static void SetOrientationFontSize(Label label, double phoneSize, double tabletSize)
	{
		var extension = new OnOrientationDoubleExtension();
		extension.SetValue(OnOrientationStructExtension<double>.PortraitPhoneProperty, phoneSize);
		extension.SetValue(OnOrientationStructExtension<double>.LandscapePhoneProperty, phoneSize);
		extension.SetValue(OnOrientationStructExtension<double>.PortraitTabletProperty, tabletSize);
		extension.SetValue(OnOrientationStructExtension<double>.LandscapeTabletProperty, tabletSize);

		// ProvideValue gets a provider that names the label and FontSizeProperty as its target,
		// the way a XAML parser would.
		var binding = ((IMarkupExtension<Binding>)extension).ProvideValue(new ValueTargetProvider(label, Label.FontSizeProperty));
		label.SetBinding(Label.FontSizeProperty, binding);
	}

	/// <summary>
	/// Checks the page dictionary first, then the current application's resources, and returns null
	/// when neither has the key. No exception is raised for a missing key.
	/// </summary>
	private object FindStaticResource(string key)
	{
		if (Resources.TryGetValue(key, out var value))
			return value;

		if (Application.Current is not null && Application.Current.Resources.TryGetValue(key, out value))
			return value;

		return null;
	}

	/// <summary>
	/// Minimal service provider for ProvideValue calls. GetService returns this object for
	/// IProvideValueTarget and null for any other service type.
	/// </summary>
	private sealed class ValueTargetProvider : IServiceProvider, IProvideValueTarget
	{
		public ValueTargetProvider(object targetObject, object targetProperty)
		{
			TargetObject = targetObject;
			TargetProperty = targetProperty;
		}

		public object TargetObject { get; }

		public object TargetProperty { get; }

		public object GetService(Type serviceType)
		{
			return serviceType == typeof(IProvideValueTarget) ? this : null;
		}
	}
}
