/*
 * Backs a confirmation popup for a flex-session sign-up. Init takes the sign-up, closes the popup
 * if none is given, and picks the message from the sign-up option. The sign-up command closes the
 * popup and passes the same SignUp along, while the cancel command closes it without data.
 */
using System.Threading.Tasks;
using System.Windows.Input;

using MellaLio.Mobile.Models;




namespace MellaLio.Mobile;

/// <summary>
/// Page model for the "ConfirmFlexSessionSignUpPageModel" popup.
/// </summary>
public class ConfirmFlexSessionSignUpPageModel : BasePageModel
{
    private string message;
    private FlexSessionEditSignUpView signUp;
    private ICommand signUpCommand;
    private ICommand cancelCommand;

    public ConfirmFlexSessionSignUpPageModel()
    {
        // Passes this page model and the current SignUp to the pop call, so the result carries the
        // value set in Init.
        SignUpCommand = new Command(async () =>
        {
            await CoreMethods.PopPopupPageModel(this, SignUp, true);
        });

        // Closes the popup without passing SignUp along.
        CancelCommand = new Command(async () =>
        {
            await CoreMethods.PopPopupPageModel(true);
        });
    }

    public string Message
    {
        get => message;
        set
        {
            // Equal text returns early, so setting the same message again raises no change
            // notification.
            if (string.Equals(message, value))
            {
                return;
            }

            message = value;
            NotifyPropertyChanged();
        }
    }

    public FlexSessionEditSignUpView SignUp
    {
        get => signUp;
        set
        {
            if (Equals(signUp, value))
            {
                return;
            }

            signUp = value;
            NotifyPropertyChanged();
        }
    }

    public override async void Init(object initData)
    {
        base.Init(initData);

        if (initData != null)
        {
            // A non-null argument of any other type throws an InvalidCastException here, before
            // any message is set.
            SignUp = (FlexSessionEditSignUpView)initData;
        }
        else
        {
            // Without a sign-up there is nothing to confirm, so the popup closes and Message stays
            // unset.
            await CoreMethods.PopPopupPageModel(true);
            return;
        }

        await Task.Delay(300);

        // Every option other than SingleDate gets the all-upcoming-dates wording.
        if (SignUp.SignUpOption == Models.Enums.SignUpOptions.SingleDate)
        {
            Message = "Are you sure you want to sign up?";
        }
        else
        {
            Message = "You must sign up for all upcoming dates. Are you sure?";
        }

        await Task.Delay(300);
    }

    public ICommand SignUpCommand
    {
        get => signUpCommand;
        set
        {
            if (Equals(signUpCommand, value))
            {
                return;
            }

            signUpCommand = value;
            NotifyPropertyChanged();
        }
    }

    public ICommand CancelCommand
    {
        get => cancelCommand;
        set
        {
            if (Equals(cancelCommand, value))
            {
                return;
            }

            cancelCommand = value;
            NotifyPropertyChanged();
        }
    }
}
