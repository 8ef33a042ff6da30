/*
 * Payment means; Unknown is 0, so an unset payment reads as Unknown.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum PaymentTypes
{
    Unknown = 0,
    Cash = 1,
    Check = 2,
    CreditCard = 3,
    Online = 4,
    Gratis = 5,
    Other = 6,
}
