/*
 * Feeds the FAQ page a fixed set of six question-and-answer pairs covering check-in, QR codes,
 * check-out, the digital ID, tickets and points. InitializePage builds the list in code and
 * publishes it through Items each time the view appears. There is no remote source and no command,
 * so changing the content means editing the entries here.
 */
using System.Collections.ObjectModel;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public class FaqPageModel : BasePageModel
{
    private ObservableCollection<FaqItem> _items;
    
    /// <summary>
    /// Builds the entries in display order; the page shows them in the order they appear in this
    /// list.
    /// </summary>
    private void InitializePage()
    {
        List<FaqItem> _result = new List<FaqItem>
        {
            new FaqItem()
            {
                Question = "I don't see any events to check into",
                Answer = "Location access must be enabled to detect nearby events. Bluetooth must also be ON if your school uses proximity beacons to verify location. If no events are listed, you may not be close enough to the designated event location or within range of proximity beacons; or the check in window has expired. If you know that proximity beacons are being used, ask where they are located at the event",
            },
            new FaqItem()
            {
                Question = "What QR code do I scan?",
                Answer = "Your school will provide valid QR codes for check in. If you aren't able to check in, the QR code may have expired or you are not close enough to the designated event location. If instructed to do so, you can check out by scanning the same QR code again when leaving",
            },
            new FaqItem()
            {
                Question = "How can I check out of an event?",
                Answer = "To check out, tap the event listed on the Check In page. If you checked in based on your location, the app will verify you are still at the event before allowing you to check out. If the event is no longer available, you may not be close enough to the event location or the check out window has expired",
            },
            new FaqItem()
            {
                Question = "Where is my digital ID?",
                Answer = "Tap the My ID icon at the bottom to access your virtual ID",
            },
            new FaqItem()
            {
                Question = "Where can I find my event tickets?",
                Answer = "From the home screen, tap the Profile menu option. Then, tap the My Tickets icon. Your event tickets, as well as any guest tickets should be listed",
            },
            new FaqItem()
            {
                Question = "My points are not correct, what should I do?",
                Answer = "From the home screen, tap the Profile menu option. Then, tap refresh icon to get the most current point total available. If you still think there's a problem, you'll need to check with your school. From the home screen, tap the Settings menu icon, then choose Contact to view your school contact information",
            },
        };

        // Each call creates a new collection instance, which never equals the old one, so the
        // Items setter always notifies and the view rebinds on every appearance.
        Items = new ObservableCollection<FaqItem>(_result);
    }
    
    /// <summary>
    /// Nothing is set up here, so Items stays null until the view first appears.
    /// </summary>
    public FaqPageModel()
    {
     
    }
    
    public override void ViewIsAppearing()
    {
        base.ViewIsAppearing();
        
        // The base hook runs first; the list is then rebuilt on every appearance, not once per
        // instance.
        InitializePage();
    }

    public ObservableCollection<FaqItem> Items
    {
        get => _items;
        set
        {
            if (Equals(_items, value)) return;
            _items = value;
            NotifyPropertyChanged();
        }
    }
}
