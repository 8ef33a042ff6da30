/*
 * Shows a fixed list of check-in FAQ entries with a close action. InitializePage rebuilds the list
 * each time the view appears and exposes it as a new Items collection. CloseCommand pops the page,
 * passing true.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public class CheckInHelpPageModel : BasePageModel
{
    public CheckInHelpPageModel()
    {
        CloseCommand = new Command(() =>
        {
            CoreMethods.PopPageModel(true);
		});
    }

    #region Methods

    /// <summary>
    /// The question and answer pairs are built here in code and not loaded from any service.
    /// Changing the help text means editing these strings.
    /// </summary>
    private void InitializePage()
    {
        var list = new List<FaqItem>
        {
	        new()
	        {
		        Question    = "I don't see any events to check into",
		        Answer = "Location access must be enabled to detect nearby events. Bluetooth must also be ON if your school uses proximity beacons to verify location. If no events are listed, you may not be close enough to the designated event location or within range of proximity beacons; or the check in window has expired. If you know that proximity beacons are being used, ask where they are located at the event"
	        },
	        new()
	        {
		        Question    = "What QR code do I scan?",
		        Answer = "Your school will provide valid QR codes for check in. If you aren't able to check in, the QR code may have expired or you are not close enough to the designated event location. If instructed to do so, you can check out by scanning the same QR code again when leaving"
	        },
	        new()
	        {
		        Question    = "How can I check out of an event?",
		        Answer = "To check out, tap the event listed on the Check In page. If you checked in based on your location, the app will verify you are still at the event before allowing you to check out. If the event is no longer available, you may not be close enough to the event location or the check out window has expired"
	        },
	        new()
	        {
		        Question    = "What is check in history?",
		        Answer = "The check in history page will display any check ins performed on this device. To view a complete list of event check ins, go to your profile page and select My Events"
	        }
        };

        // Each call assigns a fresh collection, so repeated appearances replace the list instead
        // of appending duplicate entries.
        Items = new ObservableCollection<FaqItem>(list);
    }

    #endregion

    #region Overrides

    /// <summary>
    /// The base call sets HasAppeared before the FAQ list is built.
    /// </summary>
    public override void ViewIsAppearing()
    {
        base.ViewIsAppearing();

        InitializePage();
    }

    #endregion

    #region Properties
    
    /// <summary>
    /// InitializePage replaces this collection on every appearance and never adds to the old one.
    /// </summary>
    public ObservableCollection<FaqItem> Items { get; set; }

    public ICommand CloseCommand { get; protected set; }

    #endregion
}
