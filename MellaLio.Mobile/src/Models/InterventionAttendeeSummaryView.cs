using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    /// <summary>
    /// Intervention attendee summary model
    /// to display in a list with additional information.
    /// </summary>
    public class InterventionAttendeeSummaryView
    {
        /// <summary>
        /// The short unique code of the intervention.
        /// </summary>
        public string InterventionCode
        { get; set; }

        /// <summary>
        /// The unique name of the intervention.
        /// </summary>
        public string InterventionName
        { get; set; }

        /// <summary>
        /// The description of the intervention.
        /// </summary>
        public string InterventionDescription
        { get; set; }

        /// <summary>
        /// The image of the intervention.
        /// </summary>
        public string InterventionImageFileName
        { get; set; }

        /// <summary>
        /// If the intervention occurs
        /// every day of the week or multiple
        /// times during the week such as Tutorials.
        /// </summary>
        public bool InterventionIsRepeating
        { get; set; }

        /// <summary>
        /// The start date of the intervention.
        /// </summary>
        public DateTime InterventionStartDate
        { get; set; }

        /// <summary>
        /// The point value of the intervention.
        /// </summary>
        public int InterventionPointValue
        { get; set; }

        /// <summary>
        /// If it's the default.
        /// </summary>
        public bool IsDefault
        { get; set; }

        /// <summary>
        /// "d" is the current culture's short date pattern.
        /// </summary>
        public string InterventionDateString => $"{InterventionStartDate:d}";

        /// <summary>
        /// The number of check ins by the student 
        /// which is the number of times attended which is 
        /// used for interventions that are repeating.
        /// </summary>
        public int NumberOfCheckIns
        { get; set; }

        public bool HasPointValue => InterventionPointValue > 0;

        /// <summary>
        /// Point value times check-ins. E.g. 5 points and 3 check-ins give 15. Non-repeating
        /// interventions are multiplied the same way.
        /// </summary>
        public int PointsEarned => InterventionPointValue * NumberOfCheckIns;

        public string PointsEarnedDisplay
        {
            get
            {
                // With no point value, nothing is shown even if there are check-ins.
                if (HasPointValue == false)
                {
                    return string.Empty;
                }

                // The singular is used only when the product is exactly 1.
                if (PointsEarned == 1)
                {
                    return $"1 point earned";
                }

                return $"{PointsEarned} points earned";
            }
        }

        public string NumberOfCheckInsDisplay
        {
            get
            {
                // Default rows show no count.
                if (IsDefault)
                {
                    return string.Empty;
                }

                return $"{NumberOfCheckIns}x";
            }
        }

        public string DetailDisplay
        {
            get
            {
                if (IsDefault)
                {
                    return string.Empty;
                }

                // One-off interventions show their start date. Repeating ones show the count, e.g.
                // "3x".
                if(InterventionIsRepeating == false)
                {
                    return InterventionDateString;
                }

                return NumberOfCheckInsDisplay;
            }
        }

        public string SummaryDisplay
        {
            get
            {
                // E.g. a repeating intervention gives "3x - 15 points earned"; a one-off one gives
                // its date followed by the points.
                if (HasPointValue)
                {
                    return DetailDisplay + " - " + PointsEarnedDisplay;
                }

                return DetailDisplay;
            }
        }
    }
}
