/*
 * Builds the activity detail page's visual tree in code rather than from markup, with every
 * element bound to paths on the page's binding context such as Activity, ShowDetails and the
 * sign-up commands. Each optional field pairs a text binding with a Has-style visibility flag, so
 * missing data hides its row. The elements are stacked vertically as image, divider, details and
 * sign-up options, inside a scroll view.
 */
using System.Reactive.Linq;
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace MellaLio.Mobile;

[XamlFilePath("Pages\\Menu\\SchoolActivityPage.xaml")]
public partial class SchoolActivityPage : BasePage
{
    /// <summary>
    /// The page's constructor can call InitializeComponent as usual, and this routes that call to
    /// the code-built layout.
    /// </summary>
    private void InitializeComponent() => BuildLayout();

    private void BuildLayout()
    {
        // The page title and the bold name label below both follow Activity.Name, so they change
        // together.
        this.SetBinding(TitleProperty, "Activity.Name");

        var image = new Image { Aspect = Aspect.AspectFill };
        image.SetBinding(Image.SourceProperty, "Activity.ImageUri");
        // IsVisibleProperty here is VisualElement's property, reached through the page's base
        // types, so it can be bound on any element in this layout.
        image.SetBinding(IsVisibleProperty, "Activity.HasImage");

        // Bound to the same HasImage flag as the image, so the one-unit divider is only shown when
        // there is an image above it.
        var imageDivider = new BoxView { HeightRequest = 1 };
        imageDivider.SetBinding(IsVisibleProperty, "Activity.HasImage");

        var details = new VerticalStackLayout { Spacing = 8, Padding = 16 };
        // Hiding this stack hides every child too, whatever the children's own visibility flags
        // say.
        details.SetBinding(IsVisibleProperty, "ShowDetails");

        var nameLabel = new Label { FontAttributes = FontAttributes.Bold, FontSize = 20 };
        nameLabel.SetBinding(Label.TextProperty, "Activity.Name");
        details.Children.Add(nameLabel);

        var pointValueLabel = new Label();
        pointValueLabel.SetBinding(Label.TextProperty, "Activity.PointValueDisplay");
        pointValueLabel.SetBinding(IsVisibleProperty, "Activity.HasPointValue");
        details.Children.Add(pointValueLabel);

        var signedUpLabel = new Label { Text = "Signed Up" };
        signedUpLabel.SetBinding(IsVisibleProperty, "Activity.IsSignedUp");
        details.Children.Add(signedUpLabel);

        var descriptionLabel = new Label();
        descriptionLabel.SetBinding(Label.TextProperty, "Activity.Description");
        descriptionLabel.SetBinding(IsVisibleProperty, "Activity.HasDescription");
        details.Children.Add(descriptionLabel);

        var linkLabel = new Label { TextDecorations = TextDecorations.Underline };
        linkLabel.SetBinding(Label.TextProperty, "Activity.LinkDisplay");
        linkLabel.SetBinding(IsVisibleProperty, "Activity.HasLink");
        var linkTap = new TapGestureRecognizer();
        // The recognizer takes its binding context from the label, so LinkCommand resolves on the
        // page's context and runs with no parameter when the link text is tapped.
        linkTap.SetBinding(TapGestureRecognizer.CommandProperty, "LinkCommand");
        linkLabel.GestureRecognizers.Add(linkTap);
        details.Children.Add(linkLabel);

        var advisorLabel = new Label();
        advisorLabel.SetBinding(IsVisibleProperty, "Activity.HasAdvisor");
        // The text path goes through Advisor, and HasAdvisor hides the label when there is no
        // advisor to show.
        advisorLabel.SetBinding(Label.TextProperty, "Activity.Advisor.LastNameFirstInitialDisplay");
        details.Children.Add(advisorLabel);

        var coAdvisorLabel = new Label();
        coAdvisorLabel.SetBinding(IsVisibleProperty, "Activity.HasCoAdvisor");
        coAdvisorLabel.SetBinding(Label.TextProperty, "Activity.CoAdvisor.LastNameFirstInitialDisplay");
        details.Children.Add(coAdvisorLabel);

        var meetingLocationLabel = new Label();
        meetingLocationLabel.SetBinding(IsVisibleProperty, "Activity.HasMeetingLocation");
        meetingLocationLabel.SetBinding(Label.TextProperty, "Activity.MeetingLocation");
        details.Children.Add(meetingLocationLabel);

        var meetingTimesLabel = new Label();
        meetingTimesLabel.SetBinding(IsVisibleProperty, "Activity.HasMeetingTimes");
        meetingTimesLabel.SetBinding(Label.TextProperty, "Activity.MeetingTimes");
        details.Children.Add(meetingTimesLabel);

        var contact = new VerticalStackLayout { Spacing = 4 };
        // Nested inside details, so a contact line only appears when ShowDetails,
        // IsContactAvailable and that line's own Has flag are all true.
        contact.SetBinding(IsVisibleProperty, "Activity.IsContactAvailable");

        var contactNameLabel = new Label();
        contactNameLabel.SetBinding(Label.TextProperty, "Activity.Contact.Name");
        contactNameLabel.SetBinding(IsVisibleProperty, "Activity.Contact.HasName");
        contact.Children.Add(contactNameLabel);

        var contactEmailLabel = new Label();
        contactEmailLabel.SetBinding(Label.TextProperty, "Activity.Contact.EmailAddress");
        contactEmailLabel.SetBinding(IsVisibleProperty, "Activity.Contact.HasEmailAddress");
        contact.Children.Add(contactEmailLabel);

        var contactPhoneLabel = new Label();
        contactPhoneLabel.SetBinding(Label.TextProperty, "Activity.Contact.PhoneNumber");
        contactPhoneLabel.SetBinding(IsVisibleProperty, "Activity.Contact.HasPhoneNumber");
        contact.Children.Add(contactPhoneLabel);

        details.Children.Add(contact);

        var signUpOptions = new VerticalStackLayout { Spacing = 8, Padding = 16 };
        // Kept outside the details stack, so the sign-up buttons can be shown or hidden separately
        // from the details; each button also has its own flag.
        signUpOptions.SetBinding(IsVisibleProperty, "ShowSignUpOptions");

        var signUpButton = new Button { Text = "Sign Up" };
        signUpButton.SetBinding(Button.CommandProperty, "SignUpCommand");
        signUpButton.SetBinding(IsVisibleProperty, "CanSignUp");
        signUpOptions.Children.Add(signUpButton);

        var cancelButton = new Button { Text = "Cancel Sign Up" };
        cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");
        cancelButton.SetBinding(IsVisibleProperty, "CanCancelSignUp");
        signUpOptions.Children.Add(cancelButton);

        // The order children are added here sets their top-to-bottom order on screen.
        var root = new VerticalStackLayout();
        root.Children.Add(image);
        root.Children.Add(imageDivider);
        root.Children.Add(details);
        root.Children.Add(signUpOptions);

        // The scroll view lets a long description or many detail rows scroll instead of being cut
        // off.
        Content = new ScrollView { Content = root };
    }
}
