/*
 * Wires the event detail page to its model: the constructor builds the controls, makes the model
 * the binding context, then binds each control's text, visibility, vertical placement or tap
 * command to a path on that model, mostly under Event. Each row's visibility follows a flag or
 * value on the event.
 */
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;

public partial class SchoolEventPage : BasePage
{
	public SchoolEventPage(SchoolEventPageModel model)
	{
		// Must run before any SetBinding call, because it creates the named controls that the
		// later lines use.
		InitializeComponent();
        // Every binding path below is resolved against this model, so "Event.Name" reads
        // model.Event.Name.
        BindingContext = model;

        titleLabel.SetBinding(Label.TextProperty, "Event.Name");
        image.SetBinding(Image.SourceProperty, "Event.ImageUri");
        image.SetBinding(VisualElement.IsVisibleProperty, "Event.HasImage");
        // With an image the title sits at the bottom (End); without one, HasImage is false and the
        // title is centred.
        titleLabel.SetBinding(View.VerticalOptionsProperty, new Binding("Event.HasImage", converter: new BoolToObjectConverter { TrueObject = LayoutOptions.End, FalseObject = LayoutOptions.Center }));
        // ShowDetails is read from the model itself, not from Event.
        childrenOfDetailsGrid.SetBinding(VisualElement.IsVisibleProperty, "ShowDetails");
        nameLabel.SetBinding(Label.TextProperty, "Event.Name");
        pointRecepientLabel.SetBinding(Label.TextProperty, "Event.PointValueDisplay");
        pointRecepientStackLayout.SetBinding(VisualElement.IsVisibleProperty, "Event.HasPointValue");
        locationNameStackLayout.SetBinding(VisualElement.IsVisibleProperty, "Event.HasLocationText");
        locationNameLabel.SetBinding(Label.TextProperty, "Event.LocationText");
        mapStackLayout.SetBinding(VisualElement.IsVisibleProperty, "Event.HasSchoolLocation");
        // The map row's tap runs the model's MapCommand.
        mapTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "MapCommand");
        locationLabel.SetBinding(Label.TextProperty, "Event.LocationName");
        dateLabelStackLayout.SetBinding(VisualElement.IsVisibleProperty, "Event.IsOneTime");
        dateLabel.SetBinding(Label.TextProperty, "Event.DateDisplay");
        // The time row is shown only when TimeDisplay holds text: null or "" hides it, while any
        // text such as "10:00" shows it.
        timeLabelStackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Event.TimeDisplay", converter: new IsStringNotNullOrEmptyConverter()));
        timeLabel.SetBinding(Label.TextProperty, "Event.TimeDisplay");
        countLabelStackLayout.SetBinding(VisualElement.IsVisibleProperty, "Event.HasRepeatingTime");
        notesStackLayout.SetBinding(VisualElement.IsVisibleProperty, "Event.HasNotes");
        notesLabel.SetBinding(Label.TextProperty, "Event.Notes");
        descriptionLabel.SetBinding(Label.TextProperty, "Event.Description");
        descriptionStackLayout.SetBinding(VisualElement.IsVisibleProperty, "Event.HasDescription");
        linkLabel.SetBinding(Label.TextProperty, "Event.LinkDisplay");
        linkStackLayout.SetBinding(VisualElement.IsVisibleProperty, "Event.HasLink");
        linkTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "LinkCommand");
        contactStackLayout.SetBinding(VisualElement.IsVisibleProperty, "Event.IsContactAvailable");
        // Paths through Contact give no value, rather than throwing, while Contact is null.
        contactLabel.SetBinding(Label.TextProperty, "Event.Contact.Name");
        contactNameStackLayout.SetBinding(VisualElement.IsVisibleProperty, "Event.Contact.HasName");
        contactEmailLabel.SetBinding(Label.TextProperty, "Event.Contact.EmailAddress");
        contactEmailStackLayout.SetBinding(VisualElement.IsVisibleProperty, "Event.Contact.HasEmailAddress");
        contactPhoneLabel.SetBinding(Label.TextProperty, "Event.Contact.PhoneNumber");
        contactPhoneStackLayout.SetBinding(VisualElement.IsVisibleProperty, "Event.Contact.HasPhoneNumber");
    }
}
