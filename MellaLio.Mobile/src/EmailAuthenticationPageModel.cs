/*
 * Shows a popup that holds a Registration and closes either by returning it or by dismissing
 * without it. Init supplies the registration, and VerifyCommand passes it back when the popup is
 * popped. CancelCommand pops with no result. The constructor creates both commands once, before
 * Init runs.
 */
using System;
using System.Windows.Input;
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;

public class EmailAuthenticationPageModel : BasePageModel
{
    public EmailAuthenticationPageModel()
    {
        VerifyCommand = new Command(async () =>
        {
            await CoreMethods.PopPopupPageModel(this, Registration, true);
        });

        CancelCommand = new Command(async () =>
        {
            await CoreMethods.PopPopupPageModel(true);
        });
    }

    private Registration _registration;
    public Registration Registration {
        get => _registration;
        set {
            // Skips the change notification when the same instance is assigned again, so bound
            // views are not refreshed for nothing.
            if (Equals(_registration, value))
            {
                return;
            }
            _registration = value;
            NotifyPropertyChanged();
        }
    }

    public override async void Init(object initData)
    {
        base.Init(initData);

        // With no init data there is nothing to verify, so the popup closes itself at once.
        if (initData is not null)
        {
            // A direct cast, so init data of any other type throws InvalidCastException here.
            Registration = (Registration)initData;
        }
        else
        {
            await CoreMethods.PopPopupPageModel(true);
        }
    }

    private ICommand _verifyCommand;
    public ICommand VerifyCommand {
        get => _verifyCommand;
        set {
            if (Equals(_verifyCommand, value))
            {
                return;
            }
            _verifyCommand = value;
            NotifyPropertyChanged();
        }
    }

    private ICommand _cancelCommand;
    public ICommand CancelCommand {
        get => _cancelCommand;
        set {
            if (Equals(_cancelCommand, value))
            {
                return;
            }
            _cancelCommand = value;
            NotifyPropertyChanged();
        }
    }
}
