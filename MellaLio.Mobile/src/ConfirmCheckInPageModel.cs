/*
 * Confirms a pending check-in in a popup. Init takes the AvailableCheckInView to show, and the two
 * commands close the popup: Check In hands that item back to the caller, while Cancel closes it
 * with no result. A null start value closes the popup at once.
 */
using System;
using System.Windows.Input;
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;

public class ConfirmCheckInPageModel : BasePageModel
{
    public ConfirmCheckInPageModel()
    {
        // Passing CheckInItem as the pop data lets the opener tell a confirmation from a cancel,
        // which returns no data.
        CheckInCommand = new Command(async () => await CoreMethods.PopPopupPageModel(this, CheckInItem));
        CancelCommand = new Command(async () => await CoreMethods.PopPopupPageModel(this));
    }

    private AvailableCheckInView checkInItem;
    public AvailableCheckInView CheckInItem
    {
        get => checkInItem;
        set
        {
            // Setting an equal value raises no change notification.
            if (Equals(checkInItem, value))
                return;

            checkInItem = value;
            NotifyPropertyChanged();
        }
    }

    public override async void Init(object initData)
    {
        base.Init(initData);

        if (initData != null)
        {
            // A non-null value of any other type makes this cast throw InvalidCastException.
            CheckInItem = (AvailableCheckInView)initData;
        }
        else
        {
            await CoreMethods.PopPopupPageModel();
        }
    }

    private ICommand checkInCommand;
    public ICommand CheckInCommand
    {
        get => checkInCommand;
        set
        {
            if (Equals(checkInCommand, value))
                return;

            checkInCommand = value;
            NotifyPropertyChanged();
        }
    }

    private ICommand cancelCommand;
    public ICommand CancelCommand
    {
        get => cancelCommand;
        set
        {
            if (Equals(cancelCommand, value))
                return;

            cancelCommand = value;
            NotifyPropertyChanged();
        }
    }
}
