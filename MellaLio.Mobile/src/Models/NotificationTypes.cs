/*
 * Notification subjects numbered 0 to 22 without gaps; None is 0, so an unset subject reads as
 * None.
 */
namespace MellaLio.Mobile.Models;

public enum NotificationTypes
{
    None = 0,
    News = 1,
    Event = 2,
    Tickets = 3,
    Activity = 4,
    Group = 5,
    Survey = 6,
    Poll = 7,
    Intervention = 8,
    Students = 9,
    EventAttendees = 10,
    Staff = 11,
    Reward = 12,
    House = 13,
    Class = 14,
    Behavior = 15,
    InterventionSignUps = 16,
    RedemptionsNotReceived = 17,
    ActivitySignUps = 18,
    HallPass = 19,
    Emergency = 20,
    FlexSession = 21,
    FlexSessionSignUps = 22
}
