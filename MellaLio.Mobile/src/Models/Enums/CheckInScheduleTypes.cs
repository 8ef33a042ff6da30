/*
 * Schedule methods start at 1, so a default zero matches no member.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum CheckInScheduleTypes
{
    Code = 1,
    Location = 2,
    Beacon = 3,
    QrCode = 4
}
