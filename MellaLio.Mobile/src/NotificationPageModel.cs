/*
 * Holds one notification for a detail page, set once from navigation data in Init and bound
 * through Notification, which notifies only when a different value is assigned.
 */
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

public class NotificationPageModel : BasePageModel
{
    #region Properties

    private PersonNotificationView _notification;

    public PersonNotificationView Notification
    {
        get => _notification;

        set
        {
            if (Equals(_notification, value))
            {
                return;
            }

            _notification = value;

            NotifyPropertyChanged("Notification");
        }
    }

    #endregion // Properties

    /// <summary>
    /// A null initData becomes an empty notification, so bindings never read a null Notification;
    /// data of any other type makes the cast throw.
    /// </summary>
    public override void Init(object initData)
    {
        if (initData != null)
        {
            Notification = (PersonNotificationView)initData;
        } 
        else
        {
            Notification = new PersonNotificationView();
        }
    }
}
