/*
 * Badge kinds start at 1, so a default zero value matches no member.
 */
namespace MellaLio.Mobile.Models;

public enum BadgeTypes
{
    Activity = 1,
    ActivityCard = 2,
    Discounts = 3,
    NoPrivileges = 4,
    Class = 5
}
