/*
 * Uses the same names and numbers as System.DayOfWeek, so code importing both must qualify.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum DayOfWeek
{
    Sunday = 0,
    Monday = 1,
    Tuesday = 2,
    Wednesday = 3,
    Thursday = 4,
    Friday = 5,
    Saturday = 6
}
