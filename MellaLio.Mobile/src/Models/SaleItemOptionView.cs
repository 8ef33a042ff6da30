/*
 * Holds one chosen option on a sale item; OptionDisplay joins the option and choice names with " -
 * ", turning nulls into empty text.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class SaleItemOptionView
    {
        public string OptionName { get; set; }
        public string OptionChoiceName { get; set; }
        public decimal AdditionalPrice { get; set; }
        public string OptionDisplay => (OptionName ?? string.Empty) + " - " + (OptionChoiceName ?? string.Empty);
    }
}
