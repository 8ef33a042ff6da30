/*
 * Backs a sign-out confirmation popup with two bindable commands, both created in the constructor
 * and each closing the popup through CoreMethods.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;

public class ConfirmSignOutPageModel : BasePageModel
{
    public ConfirmSignOutPageModel()
    {
        // Sign-out passes this model and two true flags to PopPopupPageModel, while cancel passes
        // a single true.
        SignOutCommand = new Command(async () =>
        {
            await CoreMethods.PopPopupPageModel(this, true, true);

        });

        CancelCommand = new Command(async () =>
        {
            await CoreMethods.PopPopupPageModel(true);
        });
    }


    ICommand _signOutCommand;
    public ICommand SignOutCommand
    {
        get { return _signOutCommand; }
        set
        {
            // Reassigning the same command is ignored, so bindings are notified only on a real
            // change.
            if (Equals(_signOutCommand, value))
                return;

            _signOutCommand = value;
            NotifyPropertyChanged();
        }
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
    
}
