/*
 * Chooses which of four settable data templates renders each barcode carousel item by matching the
 * item's display type to the template property of the same name.
 */
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile;

public class BarcodeCarouselTemplateSelector : DataTemplateSelector
{
    public DataTemplate BarcodeId { get; set; }
    public DataTemplate QrCodeId { get; set; }
    public DataTemplate BarcodeSecondaryId { get; set; }
    public DataTemplate QrCodeSecondaryId { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        // The cast throws InvalidCastException for any item that is not a BarcodeDisplay, and any
        // unrecognised type value falls back to the BarcodeId template.
        return ((Models.BarcodeDisplay)item).Type switch
        {
            BarcodeDisplayTypes.BarcodeId => BarcodeId,
            BarcodeDisplayTypes.QrCodeId => QrCodeId,
            BarcodeDisplayTypes.BarcodeSecondaryId => BarcodeSecondaryId,
            BarcodeDisplayTypes.QrCodeSecondaryId => QrCodeSecondaryId,
            _ => BarcodeId
        };
    }
}
