/*
 * A popup page model that asks the user to confirm checking out one available check-in item. Init
 * takes the item from the navigation data, or closes the popup at once when none is given.
 * Check-out closes the popup with the item as its data and cancel closes it with null, so the
 * caller can tell the two outcomes apart.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;

public class ConfirmCheckOutPageModel : BasePageModel
{
    private Models.AvailableCheckInView checkInItem;
    
    public ConfirmCheckOutPageModel()
    {
        // CheckInItem is read when the command runs, not when it is created, so it returns
        // whatever Init set.
        CheckOutCommand = new Command(async () =>
        {
            await CoreMethods.PopPopupPageModel(this, CheckInItem, true);
        });
        CancelCommand = new Command(async () =>
        {
            await CoreMethods.PopPopupPageModel(this, null, true);
        });
    }

    private ICommand checkOutCommand;
    private ICommand cancelCommand;

    public Models.AvailableCheckInView CheckInItem
    {
        get => checkInItem;
        set
        {
            // An unchanged value returns early, so no change notification is raised.
            if (object.Equals(checkInItem, value))
                return;
            checkInItem = value;
            NotifyPropertyChanged();
        }
    }
    
    public override async void Init(object initData)
    {
        base.Init(initData);

        if (initData is not null)
        {
            // The cast throws if the navigation data is any other type.
            CheckInItem = (Models.AvailableCheckInView)initData;
        }
        else
        {
            await CoreMethods.PopPopupPageModel(true);  
        }
    }
    
    public ICommand CheckOutCommand 
    {
        get => checkOutCommand;
        set 
        {
            if (object.Equals(checkOutCommand, value))
                return;
            checkOutCommand = value;
            NotifyPropertyChanged();
        }
    }

    public ICommand CancelCommand 
    {
        get => cancelCommand;
        set 
        {
            if (object.Equals(cancelCommand, value))
                return;
            cancelCommand = value;
            NotifyPropertyChanged();
        }
    }
}
