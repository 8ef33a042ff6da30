/*
 * Backs a popup that shows an Alert: Init stores the alert it is given, or an empty one, and the
 * two commands built in the constructor read it when run. One opens its link in the system
 * browser, the other closes the popup, passing the alert along.
 */
using System.Windows.Input;
using Alert = MellaLio.Mobile.Models.Alert;

namespace MellaLio.Mobile;

public class LocationPermissionPageModel : BasePageModel
{
    #region Fields

    private Alert _alert;
    private ICommand _linkCommand;
    private ICommand _closeCommand;

    #endregion

    #region Constructor

    public LocationPermissionPageModel()
    {
        // The lambdas read Alert when they run, not when they are built, so they see the value
        // Init sets later.
        LinkCommand = new Command(async () =>
        {
            await Browser.Default.OpenAsync(Alert.Link);
        });

        CloseCommand = new Command(async () =>
        {
            await CoreMethods.PopPopupPageModel(this, Alert);
        });
    }
    
    #endregion

    #region Public Properties

    public Alert Alert
    {
        get => _alert;
        set
        {
            // Assigning the same or an equal alert again raises no change notification.
            if (Equals(_alert, value))
            {
                return;
            }

            _alert = value;
            NotifyPropertyChanged();
        }
    }

    public override void Init(object initData)
    {
        if (initData != null)
        {
            // A non-null argument that is not an Alert makes this cast throw InvalidCastException.
            Alert = (Alert)initData;
        }
        else
        {
            Alert = new Alert();
        }
    }
    
    #endregion

    #region Commands

    public ICommand LinkCommand
    {
        get => _linkCommand;
        set
        {
            if (Equals(_linkCommand, value))
            {
                return;
            }

            _linkCommand = value;
            NotifyPropertyChanged();
        }
    }
    
    public ICommand CloseCommand
    {
        get => _closeCommand;
        set
        {
            if (Equals(_closeCommand, value))
            {
                return;
            }

            _closeCommand = value;
            NotifyPropertyChanged();
        }
    }

    #endregion
}
