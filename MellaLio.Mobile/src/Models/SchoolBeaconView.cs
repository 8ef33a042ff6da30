/*
 * Carries a school beacon's name, number, description, owner and location as plain settable
 * properties with no derived values.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class SchoolBeaconView
    {
        public string Name { get; set; }
        public int Number { get; set; }
        public string Description { get; set; }
        public string Owner { get; set; }
        public string Location { get; set; }
    }
}
