/*
 * Beacon reading made of a UUID string and two 16-bit Major and Minor numbers.
 */
using SQLite;

namespace MellaLio.Mobile.Models
{
    public class BeaconPing
    {
        public string? Uuid { get; set; }

        public ushort Major { get; set; }

        public ushort Minor { get; set; }
    }
}
