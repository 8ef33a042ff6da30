/*
 * Backs a popup that shows one Alert and offers continue, close and open-link actions. Init takes
 * the Alert from the navigation data, and the constructor wires three commands against it.
 * Continue and close both pop this popup, passing true and false respectively, and the link
 * command opens the alert's link in the system browser. Each property setter raises a change
 * notification only when the value actually changes.
 */
using MellaLio.Mobile.Models;
using System.Windows.Input;

namespace MellaLio.Mobile
{
    public class NotificationConfirmPageModel : BasePageModel
    {
        Alert _alert;
        ICommand _linkCommand;
        ICommand _continueCommand;
        ICommand _closeCommand;

        public NotificationConfirmPageModel()
        {
            ContinueCommand = new Command(async () =>
            {
                await CoreMethods.PopPopupPageModel(this, true);
            });

            CloseCommand = new Command(async () =>
            {
                await CoreMethods.PopPopupPageModel(this, false);
            });

            LinkCommand = new Command(async () =>
            {
                // Reads Alert without a null check, so it relies on Init having set it first;
                // alerts without a link are ignored.
                if (!Alert.HasLink)
                    return;

                await Browser.OpenAsync(new Uri(Alert.Link), BrowserLaunchMode.SystemPreferred);
            });
        }

        public Alert Alert
        {
            get { return _alert; }
            set
            {
                // Equals skips assigning and notifying when the same value is set again.
                if (Equals(_alert, value))
                    return;

                _alert = value;
                NotifyPropertyChanged("Alert");
            }
        }

        public override void Init(object initData)
        {
            if(initData != null)
            {
                // The cast throws if initData is not an Alert.
                Alert = (Alert)initData;
            }
            else
            {
                // Missing data falls back to an empty Alert, so the commands always have an object
                // to read.
                Alert = new Alert();
            }
        }

        public ICommand LinkCommand
        {
            get { return _linkCommand; }
            set
            {
                if (Equals(_linkCommand, value))
                    return;

                _linkCommand = value;
                NotifyPropertyChanged("LinkCommand");
            }
        }

        public ICommand ContinueCommand
        {
            get { return _continueCommand; }
            set
            {
                if (Equals(_continueCommand, value))
                    return;

                _continueCommand = value;
                NotifyPropertyChanged("ContinueCommand");
            }
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand; }
            set
            {
                if (Equals(_closeCommand, value))
                    return;

                _closeCommand = value;
                NotifyPropertyChanged("CloseCommand");
            }
        }
    }
}
