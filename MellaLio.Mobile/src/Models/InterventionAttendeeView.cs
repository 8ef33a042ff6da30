using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    /// <summary>
    /// Intervention attendee view model with times
    /// and additional information.
    /// </summary>
    public class InterventionAttendeeView
    {
        /// <summary>
        /// The sequential number of the check in
        /// in case there are repeatings for the same
        /// student and intervention.
        /// </summary>
        public int Id
        { get; set; }

        /// <summary>
        /// The unique code of the intervention
        /// so it's clear which intervention is being checked into.
        /// </summary>
        public string InterventionCode
        { get; set; }

        /// <summary>
        /// The unique name of the intervention
        /// so it's clear which intervention is being checked into.
        /// </summary>
        public string InterventionName
        { get; set; }

        /// <summary>
        /// The local arrived date and time.
        /// </summary>
        public DateTime ArrivedDateLocal
        { get; set; }

        /// <summary>
        /// The local departed date and time.
        /// </summary>
        public DateTime? DepartedDateLocal
        { get; set; }

        /// <summary>
        /// ArrivedDateLocal is already local, so it is formatted with "g" without any conversion.
        /// </summary>
        public string ArrivedDateLocalString => $"{ArrivedDateLocal:g}";
    }
}
