/*
 * Backs a popup that shows an alert and lets the user dismiss it. Init takes the alert passed in
 * when the popup is opened, or uses a new empty Alert when none is given. The close command
 * removes this popup through CoreMethods. Both properties notify bound views only when their value
 * actually changes.
 */
using System;
using System.Windows.Input;
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile
{
        public class ErrorAlertPageModel : BasePageModel
        {
                public ErrorAlertPageModel()
                {
                        // Built once in the constructor so the binding exists before Init runs; it
                        // passes null as the data returned on close.
                        CloseCommand = new Command(async () => 
                                {
                                await CoreMethods.PopPopupPageModel(this, null, true);
                                }
                                );
                }

                Alert _Alert;
                public Alert Alert
                {
                        get { return _Alert; }
                        set
                        {
                                // Skipping equal values avoids needless change notifications to
                                // bound views.
                                if (Equals(_Alert, value))
                                        return;
                                _Alert = value;
                                NotifyPropertyChanged();
                        }
                }
                public override void Init(object initData)
                {
                        base.Init(initData);
                        // Any non-null initData that is not an Alert makes the cast throw
                        // InvalidCastException.
                        if (initData != null)
                                Alert = (Alert)initData;
                        else
                                Alert = new Alert();
                }

                ICommand _CloseCommand;
                public ICommand CloseCommand
                {
                        get { return _CloseCommand; }
                        set
                        {
                                if (Equals(_CloseCommand, value))
                                        return;
                                _CloseCommand = value;
                                NotifyPropertyChanged();
                        }
                }
        }
}
