/*
 * Backs a popup that holds one activity and offers two commands: sign-up closes the popup and
 * passes the current Activity back, while cancel closes it without passing it. Init must receive
 * an ActivityView; given null it closes the popup at once. Each property raises a change
 * notification only when its value actually changes.
 */
using System.Windows.Input;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile
{
    public class ActivitySignUpPageModel : BasePageModel
    {
        private ActivityView activity = null;
        private ICommand signUpCommand = null;
        private ICommand cancelCommand = null;

        public ActivitySignUpPageModel()
        {
            SignUpCommand = new Command(async () =>
            {
                // Activity is read when the command runs, not when the command is built, so it
                // reflects the value Init set.
                await CoreMethods.PopPopupPageModel(this, Activity, true);
            });
            CancelCommand = new Command(async () =>
            {
                await CoreMethods.PopPopupPageModel(true);
            });
        }

        public ActivityView Activity
        {
            get
            {
                return activity;
            }
            set
            {
                // An equal value returns early, so bindings are not notified needlessly.
                if (object.Equals(activity, value))
                {
                    return;
                }

                activity = value;
                NotifyPropertyChanged();
            }
        }

        public override async void Init(object initData)
        {
            base.Init(initData);
            // Init is async void, so whoever calls it cannot await the popup closing.
            if (initData != null)
            {
                // A non-null value of any other type makes this cast throw.
                Activity = (ActivityView)initData;
            }
            else
            {
                await CoreMethods.PopPopupPageModel(true);
            }
        }

        public ICommand SignUpCommand
        {
            get
            {
                return signUpCommand;
            }
            set
            {
                if (object.Equals(signUpCommand, value))
                {
                    return;
                }

                signUpCommand = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand;
            }
            set
            {
                if (object.Equals(cancelCommand, value))
                {
                    return;
                }

                cancelCommand = value;
                NotifyPropertyChanged();
            }
        }
    }
}
