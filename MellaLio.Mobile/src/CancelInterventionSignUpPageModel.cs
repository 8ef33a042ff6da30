/*
 * Backs a confirmation popup for cancelling an intervention sign up. Init takes the sign up from
 * the init data and picks a prompt text based on whether that sign up is managed by date. The view
 * binds to Message and the two commands. CancelCommand passes this model and SignUp to the pop
 * call, while CloseCommand pops without them.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;
namespace MellaLio.Mobile;

public class CancelInterventionSignUpPageModel : BasePageModel
{
    public CancelInterventionSignUpPageModel()
    {
        CancelCommand = new Command(async () =>
        {
            await CoreMethods.PopPopupPageModel(this, SignUp, true);
        });
        CloseCommand = new Command(async () =>
        {
            await CoreMethods.PopPopupPageModel(true);
        });

    }

    private string _message;

    public string Message
    {
        get { return _message; }
        set
        {
            // Ordinal comparison: an equal value returns early, so bindings are only notified on a
            // real change.
            if (string.Equals(_message, value, StringComparison.Ordinal))
                return;

            _message = value;
            NotifyPropertyChanged();
        }
    }


    InterventionSignUpView _signUp;

    public InterventionSignUpView SignUp
    {
        get { return _signUp; }
        set
        {
            if (Equals(_signUp, value))
                return;

            _signUp = value;
            NotifyPropertyChanged();
        }
    }


    public override async void Init(object initData)
    {
        base.Init(initData);
        // Null init data closes the popup at once and returns, so SignUp is never read while
        // unset.
        if (initData != null)
        {
            SignUp = (InterventionSignUpView)initData;
        }
        else
        {
            await CoreMethods.PopPopupPageModel(true);
            return;
        }
        await Task.Delay(300);

        // Only a value of true selects the single-date prompt; any other value gets the all-dates
        // warning.
        if (SignUp.InterventionManageSignUpByDate == true)
        {
            Message = "Do you want to cancel this sign up?";
        }
        else
        {
            Message = "You must cancel this sign up for all dates. Are you sure?";
        }
        await Task.Delay(300);

    }


    ICommand _cancelCommand;

    public ICommand CancelCommand
    {
        get { return _cancelCommand; }
        set
        {
            if (Equals(_cancelCommand, value))
                return;

            _cancelCommand = value;
            NotifyPropertyChanged();
        }
    }


    ICommand _closeCommand;

    public ICommand CloseCommand
    {
        get { return _closeCommand; }
        set
        {
            if (Equals(_closeCommand, value))
                return;

            _closeCommand = value;
            NotifyPropertyChanged();
        }
    }



}
