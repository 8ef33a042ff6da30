/*
 * Dashboard items; Logo is 0 and so the default kind.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum DashboardItemType
{
    Logo = 0,
    News = 1,
    Emergency = 2
}
