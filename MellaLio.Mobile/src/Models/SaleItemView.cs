/*
 * Holds one purchased sale item and derives the name, receipt, date and option strings a sale list
 * binds to. The two-argument constructor sets only ItemName and IsDefault, leaving every other
 * property at its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class SaleItemView
    {
        public SaleItemView()
        {
        }
        public SaleItemView(string itemName, bool isDefault) 
        {
            ItemName = itemName;
            IsDefault = isDefault;
        }
        public string ItemName { get; set; }
        public int Quantity { get; set; }
        public string ItemNameQuantityDisplay
        {
            get
            {
                // The quantity shows only above 1. Example: Pens with Quantity 3 gives "Pens (3)",
                // while 0 or 1 gives just "Pens".
                if (Quantity > 1) return $"{ItemName} ({Quantity})";
                return ItemName;
            }
        }
        public decimal UnitPrice { get; set; }
        public DateTime? ReceivedDate { get; set; }
        /// <summary>
        /// Receipt is recorded only through ReceivedDate; there is no separate stored flag.
        /// </summary>
        public bool HasReceived => ReceivedDate != null;
        public string ReceivedDisplay
        {
            get
            {

                if (!HasReceived) return "NOT RECEIVED";
                return "RECEIVED";
            }
        }
        public DateTime CreatedDate { get; set; }
        public DateTime CreatedDateLocal => CreatedDate.ToLocalTime();
        /// <summary>
        /// Formats the local creation time with the current culture's short date pattern.
        /// </summary>
        public string CreatedDateLocalString => $"{CreatedDateLocal:d}";
        public List<SaleItemOptionView> Options { get; set; }
        public string OptionsDisplay
        {
            get
            {
                // Each option renders as "Name - Choice", joined by a comma and space, and a dash
                // is shown when there are no options.
                if (Options.IsNotNullOrEmpty()) return String.Join(", ", Options.Select(x => x.OptionDisplay));
                return "-";
            }
        }
        public bool IsDefault { get; set; }
    }
}
