/*
 * Confirms a sign-up in a popup. Init takes the sign-up object and sets a confirmation message. If
 * Init gets no data, the popup closes at once. The sign-up command closes the popup and passes
 * SignUp with the call. The cancel command closes it without SignUp.
 */
using System;
using System.Dynamic;
using System.Threading.Tasks;
using System.Windows.Input;
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile
{
    public class ConfirmInterventionSignUpPageModel : BasePageModel
    {
        public ConfirmInterventionSignUpPageModel()
        {
            // The commands are built in the constructor, before Init runs, so SignUp is still null
            // if the command fires before Init sets it.
            SignUpCommand = new Command(async () =>
            {
                await CoreMethods.PopPopupPageModel(this, SignUp, true);
            });

            CancelCommand = new Command(async () =>
            {
                await CoreMethods.PopPopupPageModel(true);
            });
        }

        string message;
        public string Message
        {
            get { return message; }
            set
            {
                // The comparison is ordinal and also matches two nulls, so setting the same text
                // raises no change notification.
                if (string.Equals(message, value, StringComparison.Ordinal))
                    return;

                message = value;
                NotifyPropertyChanged();
            }
        }

        InterventionSignUpView signUp;
        public InterventionSignUpView SignUp
        {
            get { return signUp; }
            set
            {
                if (Equals(signUp, value))
                    return;

                signUp = value;
                NotifyPropertyChanged();
            }
        }

        public override async void Init(object initData)
        {
            base.Init(initData);

            if(initData != null)
            {
                // Any non-null initData that is not an InterventionSignUpView throws
                // InvalidCastException here.
                SignUp = (InterventionSignUpView)initData;
            }
            else
            {
                // With no data the method returns after closing, so Message stays unset.
                await CoreMethods.PopPopupPageModel(true);
                return;
            }
            
            await Task.Delay(300);

            // When sign-up is managed by date the prompt is a plain confirmation; otherwise it
            // warns that every date is included.
            if (SignUp.InterventionManageSignUpByDate)
            {
                Message = $"Are you sure you want to sign up?";
            }
            else
            {
                Message = $"You must sign up for all dates. Are you sure?";
            }
            await Task.Delay(300);
            
        }

        ICommand signUpCommand;
        public ICommand SignUpCommand
        {
            get { return signUpCommand; }
            set
            {
                if (Equals(signUpCommand, value))
                    return;

                signUpCommand = value;
                NotifyPropertyChanged();
            }
        }

        ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get { return cancelCommand; }
            set
            {
                if (Equals(cancelCommand, value))
                    return;

                cancelCommand = value;
                NotifyPropertyChanged();
            }
        }


    }
}
