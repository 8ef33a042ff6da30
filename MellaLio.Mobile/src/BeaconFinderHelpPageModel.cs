/*
 * Backs the beacon finder's help page. Each time the view appears, it rebuilds a one-entry
 * question-and-answer list and publishes it through Items. CloseCommand pops this page model off
 * the navigation stack.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public class BeaconFinderHelpPageModel : BasePageModel
{
    private ObservableCollection<FaqItem> _items;
    private ICommand _closeCommand;
    private void InitializePage()
    {
        List<FaqItem> _result = new List<FaqItem>
        {
            new FaqItem()
            {
                Question = "I don't see any beacons listed!",
                Answer = "Bluetooth must be ON and location access enabled to detect nearby beacons. If none are listed, you may not be close enough to a proximity beacon at your location",
            },
        };

        // A new collection instance never equals the previous one, so the Items setter raises a
        // change notification on every appearance and the list is rebound each time.
        Items = new ObservableCollection<FaqItem>(_result);
    }
    
    public BeaconFinderHelpPageModel()
    { 
        CloseCommand = new Command(() =>
        {
            this.CoreMethods.PopPageModel(true, true);
        });
    }

    public override void ViewIsAppearing()
    {
        base.ViewIsAppearing();
        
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

    public ICommand CloseCommand
    {
        get => _closeCommand;
        protected set
        {
            if (Equals(this._closeCommand, value)) return;
            this._closeCommand = value;
            NotifyPropertyChanged();
        }
    }
}
