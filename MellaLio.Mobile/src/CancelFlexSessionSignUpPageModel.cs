/*
 * Backs a popup that confirms cancelling a flex-session sign-up. Init takes the sign-up, picks a
 * prompt from its sign-up option, and the two commands close the popup with or without the
 * sign-up. Each property setter raises a change notification only when the value actually changes.
 */
using System.Windows.Input;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public class CancelFlexSessionSignUpPageModel : BasePageModel
{
    string message;
    public string Message
    {
        get { return message; }
        set
        {
            // Uses an ordinal comparison, so assigning an identical string, or null over null,
            // raises no notification.
            if (string.Equals(message, value, StringComparison.Ordinal)) return;
            message = value;
            NotifyPropertyChanged();
        }
    }

    FlexSessionEditSignUpView signUp;
    public FlexSessionEditSignUpView SignUp
    {
        get { return signUp; }
        set
        {
            if (object.Equals(signUp, value)) return;
            signUp = value;
            NotifyPropertyChanged();
        }
    }


    /// <summary>
    /// Being async void, Init returns to its caller at the first await, so Message is still unset
    /// right after the call.
    /// </summary>
    public override async void Init(object initData)
    {
        base.Init(initData);

        // Without init data there is nothing to cancel, so the popup closes itself before SignUp
        // is read.
        if(initData != null)
        {
            // The cast throws if initData is any other type.
            SignUp = ((FlexSessionEditSignUpView)initData);

        } else
        {
            await CoreMethods.PopPopupPageModel(true);
            return;
        }

        await Task.Delay(300);

        // Only SingleDate gets the plain question. Every other option gets the
        // all-upcoming-dates warning.
        if(SignUp.SignUpOption == Models.Enums.SignUpOptions.SingleDate)
        {
            Message = "Do you want to cancel this sign up?";

        } else
        {
            Message = "You must cancel this sign up for all upcoming dates. Are you sure?";
        }

        await Task.Delay(300);
    }

    ICommand cancelCommand;
    public ICommand CancelCommand
    {
        get { return cancelCommand; }
        set
        {
            if (object.Equals(cancelCommand, value)) return;
            cancelCommand = value;
            NotifyPropertyChanged();
        }
    }

    ICommand closeCommand;
    public ICommand CloseCommand
    {
        get { return closeCommand; }
        set
        {
            if (object.Equals(closeCommand, value)) return;
            closeCommand = value;
            NotifyPropertyChanged();
        }
    }

    public CancelFlexSessionSignUpPageModel()
    {
        CancelCommand = new Command(async () =>
        {
            // Passes this model and SignUp into the pop, unlike CloseCommand, which pops without
            // them.
            await CoreMethods.PopPopupPageModel(this, SignUp, true);
        });


        CloseCommand = new Command(async () =>
        {
            await CoreMethods.PopPopupPageModel(true);
        });
    }
}
