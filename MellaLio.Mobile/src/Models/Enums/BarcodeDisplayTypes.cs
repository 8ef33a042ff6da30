/*
 * Picks barcode or QR code, showing either the primary or secondary ID.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum BarcodeDisplayTypes
{
    BarcodeId = 0,
    QrCodeId = 1,
    BarcodeSecondaryId = 2,
    QrCodeSecondaryId = 3
}
