/*
 * Backs a popup showing one Alert: Init stores the Alert passed as initData, or a new empty one
 * when none is given, and the view binds to Alert and two commands. LinkCommand opens the alert's
 * Link in the system browser, while CloseCommand pops this popup through CoreMethods.
 */
using System.Windows.Input;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public class NotificationAlertPageModel: BasePageModel
    {
        private Alert _alert;
        private ICommand linkCommand;
        private ICommand closeCommand;

        public NotificationAlertPageModel()
        {
            LinkCommand = new Command(async () =>
            {
                // Link must be an absolute URI string, since new Uri throws on null or relative
                // text.
                await Browser.OpenAsync(new Uri(Alert.Link), BrowserLaunchMode.SystemPreferred);
            });

            CloseCommand = new Command(async () =>
            {
                await PopupExtension.PopPopupPageModel(CoreMethods, true);
            });
        }

        public Alert Alert
        {
            get => _alert;
            set
            {
                // Skipping equal values avoids raising PropertyChanged when nothing changed.
                if (Equals(_alert, value)) return;
                _alert = value;
                NotifyPropertyChanged(nameof(Alert));
            }
        }
        
        public override void Init(object initData)
        {
            base.Init(initData);
            // Non-null initData that is not an Alert makes the cast throw InvalidCastException.
            if (initData != null)
                Alert = (Alert)initData;
               
            else
            {
                Alert = new Alert();
            }
        }
        
        public ICommand LinkCommand
        {
            get => linkCommand;
            set
            {
                if (Equals(linkCommand, value)) return;
                linkCommand = value;
                NotifyPropertyChanged(nameof(LinkCommand));
            }
        }
        
        public ICommand CloseCommand
        {
            get => closeCommand;
            set
            {
                if (Equals(closeCommand, value)) return;
                closeCommand = value;
                NotifyPropertyChanged(nameof(CloseCommand));
            }
        }
        
    }
