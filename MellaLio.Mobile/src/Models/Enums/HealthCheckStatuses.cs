/*
 * Two outcomes; Pass is 0, so an unset status reads as Pass.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum HealthCheckStatuses
{
    Pass = 0,
    Fail = 1
}
