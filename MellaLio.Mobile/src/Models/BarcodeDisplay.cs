/*
 * View model for one barcode or QR code to show, built either with the main number or with a
 * secondary number and its label. The type flags group the two id variants of each code kind, and
 * NumberDisplay builds the caption shown under the code.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models.Enums;
using SQLite;

namespace MellaLio.Mobile.Models
{
    public class BarcodeDisplay
    {
        public BarcodeDisplay(BarcodeDisplayTypes type, string number)
        {
            Type = type;
            Number = number;
        }

        /// <summary>
        /// This constructor puts the secondary number into Number and sets IsSecondaryNumber, so
        /// later code reads Number whichever id was used.
        /// </summary>
        public BarcodeDisplay(BarcodeDisplayTypes type, string secondaryNumber, string secondaryLabel)
        {
            Type = type;
            Number = secondaryNumber;
            IsSecondaryNumber = true;

            SecondaryIdLabel = secondaryLabel;
        }

        public BarcodeDisplayTypes Type { get; set; }

        public string? Number { get; set; }

        public bool IsSecondaryNumber { get; set; }

        public string? SecondaryIdLabel { get; set; }

        public bool IsBarcode => Type == BarcodeDisplayTypes.BarcodeId || Type == BarcodeDisplayTypes.BarcodeSecondaryId;

        public bool IsQrCode => Type == BarcodeDisplayTypes.QrCodeId || Type == BarcodeDisplayTypes.QrCodeSecondaryId;

        public bool HasSecondaryIdLabel => SecondaryIdLabel.IsNotNullOrEmpty();

        /// <summary>
        /// Length is read only after the helper check passes; "123456789" (9 characters) is large,
        /// while "12345678" is not.
        /// </summary>
        public bool IsLargeNumber => Number.IsNotNullOrEmpty() && Number.Length > 8;
        
        /// <summary>
        /// A secondary number with label "Lunch" and number "4521" shows "Lunch # 4521". Without a
        /// label, or for the main number, it shows "# 4521".
        /// </summary>
        public string? NumberDisplay
        {
            get
            {
                if (IsSecondaryNumber && HasSecondaryIdLabel)
                {
                    return $"{SecondaryIdLabel} # {Number}";
                }

                return $"# {Number}";
            }
        }
    }
}
