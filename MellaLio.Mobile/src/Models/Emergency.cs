/*
 * Emergency record stored in SQLite, keyed by an Id that has no AutoIncrement, so Id must be set
 * before insert. It holds self check-in options, a drill flag, a student message, and an
 * EndDateTime that may be null.
 */
using SQLite;

namespace MellaLio.Mobile.Models
{
    public class Emergency
    {   
        [PrimaryKey]
        public int Id { get; set; }

        public string Name { get; set; }

        public bool EnableCheckInStatus { get; set; }

        public bool AllowSelfCheckIn { get; set; }

        public DateTime StartDateTime { get; set; }

        public DateTime? EndDateTime { get; set; }

        public bool IsDrill { get; set; }

        public string StudentMessage { get; set; }
    }
}
