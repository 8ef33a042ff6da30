/*
 * Popup page model that receives an activity sign-up in Init and offers two commands that close
 * the popup. CancelCommand passes this model and SignUp to PopPopupPageModel, while CloseCommand
 * pops without either. A null initData makes the popup close itself at once.
 */
using System.Windows.Input;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public class CancelActivitySignUpPageModel : BasePageModel
{
    ActivitySignUpView signUp;
    public ActivitySignUpView SignUp
    {
        get => signUp;
        set
        {
            // Equal values return early, so bound views get no redundant change notification.
            if (object.Equals(signUp, value))
                return;
            signUp = value;
            NotifyPropertyChanged();
        }
    }

    public CancelActivitySignUpPageModel()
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

    /// <summary>
    /// Being async void, the caller does not wait for the pop below to finish.
    /// </summary>
    public override async void Init(object initData)
    {
        base.Init(initData);

        if (initData is not null)
        {
            // Any non-null value of another type throws InvalidCastException here.
            SignUp = (ActivitySignUpView)initData;
        }
        else
        {
            await CoreMethods.PopPopupPageModel(true);
        }
    }

    ICommand cancelCommand;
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

    ICommand closeCommand;
    public ICommand CloseCommand
    {
        get => closeCommand;
        set
        {
            if (object.Equals(closeCommand, value))
                return;
            closeCommand = value;
            NotifyPropertyChanged();
        }
    }

}
