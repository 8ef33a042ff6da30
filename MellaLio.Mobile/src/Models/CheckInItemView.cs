/*
 * Records one arrival and an optional departure for a check-in item. It formats them as a date
 * range with a matching icon.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class CheckInItemView
    {
        public CheckInItemView()
        {
        }

        /// <summary>
        /// The name-only constructor marks the item IsDefault and leaves Id at 0 and both dates
        /// null.
        /// </summary>
        public CheckInItemView(string name)
        {
            Name = name;
            IsDefault = true;
        }

        public int Id { get; set; }
        public CheckInItemTypes Type { get; set; }
        public string Name { get; set; }
        public DateTime? ArrivedDateLocal { get; set; }
        public DateTime? DepartedDateLocal { get; set; }
        public bool IsDefault { get; set; }

        public bool HasArrivedDate => ArrivedDateLocal.IsNotNull();
        public string ArrivedDateString => HasArrivedDate ? $"{ArrivedDateLocal:g}" : string.Empty;
        public bool HasDepartedDate => DepartedDateLocal.IsNotNull();
        public string DepartedDateString => HasDepartedDate ? $"{DepartedDateLocal:g}" : string.Empty;
        /// <summary>
        /// With both dates, the text reads the arrival, a dash, then the departure. With no
        /// departure only the arrival shows, and with neither date it is empty.
        /// </summary>
        public string DateDisplayString => HasDepartedDate ? ArrivedDateString + " - " + DepartedDateString : ArrivedDateString;
        /// <summary>
        /// Departure decides the glyph, so an item that has a departure shows sign-out even though
        /// it also arrived.
        /// </summary>
        public string Icon => HasDepartedDate ? "\uf08e" : "\uf090";  //Sign In or Sign Out
    }
}
