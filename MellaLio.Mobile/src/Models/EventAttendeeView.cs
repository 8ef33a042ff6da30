/*
 * Records one event attendance: the event's code and name, the arrival time and an optional
 * departure time.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class EventAttendeeView
    {
        public int Id { get; set; }
        public string EventCode { get; set; }
        public string EventName { get; set; }
        public DateTime ArrivedDateLocal { get; set; }
        public DateTime? DepartedDateLocal { get; set; }
        /// <summary>
        /// The arrival time is already local, so it is formatted directly in short date and time
        /// form with no conversion.
        /// </summary>
        public string ArrivedDateLocalString => $"{ArrivedDateLocal:g}";
    }
}
