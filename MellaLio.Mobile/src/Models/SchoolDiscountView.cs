/*
 * Holds one school discount and derives an image address and an expiry label for display, both
 * empty when their source value is absent.
 */
using System;
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class SchoolDiscountView
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageFileName { get; set; }
        public DateTime? ExpirationDateTime { get; set; }
        public int SortOrderNumber { get; set; }
        public bool IsDefault { get; set; }
        public bool HasImage => ImageFileName.IsNotNullOrEmpty();
        public string ImageUri
        {
            get
            {
                // Prefixes AppConstants.ImagesBaseUri to the file name, or yields an empty string
                // so a bare base address is never bound.
                if (HasImage) return AppConstants.ImagesBaseUri + ImageFileName;
                else return string.Empty;
            }
        }
        public bool HasExpirationDateTime => ExpirationDateTime != null;
        public string ExpirationDateTimeDisplay
        {
            get
            {
                // With no expiration the label is empty. Otherwise the stored time is converted to
                // local and shown as a short date after "Expires ".
                if (!HasExpirationDateTime) return string.Empty;
                return "Expires " + ExpirationDateTime.Value.ToLocalTime().ToShortDateString();
            }
        }
    }
}
