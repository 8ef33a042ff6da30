/*
 * Message kinds for display; Confirmation is 0 and therefore the default kind.
 */
namespace MellaLio.Mobile;

public enum NotificationType
{
    Confirmation = 0,
    Notification = 1,
    Success = 2, 
    Error = 3,
    Warning = 4
}
