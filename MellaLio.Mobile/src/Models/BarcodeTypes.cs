/*
 * QrCode is 0 and is therefore the default barcode kind.
 */
namespace MellaLio.Mobile.Models;

public enum BarcodeTypes
{
    QrCode = 0,
    Barcode = 1
}
