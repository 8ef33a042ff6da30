/*
 * Summarizes how often one behavior occurred in a school year and how many points that earned, as
 * a short display line. SummaryDisplay joins the count text with the points text, and it drops the
 * points part when the behavior carries no point value.
 */
namespace MellaLio.Mobile.Models
{
    public class BehaviorOccurrenceSummaryView
    {
        public int BehaviorId { get; set; }
        public string BehaviorCategoryName { get; set; }
        public string BehaviorCategoryColorCode { get; set; }
        public string BehaviorCode { get; set; }
        public string BehaviorName { get; set; }
        public int BehaviorPointValue { get; set; }
        public int BehaviorGrayPointValue { get; set; }
        public int SchoolYearId { get; set; }
        public string SchoolYearName { get; set; }
        public int NumberOfOccurrences { get; set; }
        public bool IsDefault { get; set; }

        public bool HasPointValue => BehaviorPointValue > 0;
        /// <summary>
        /// Rows flagged IsDefault show no count. Other rows show the count followed by "x", such as
        /// "3x".
        /// </summary>
        public string NumberOfOccurrencesDisplay => IsDefault ? string.Empty : $"{NumberOfOccurrences}x";

        public string PointsEarnedDisplay
        {
            get
            {
                if (!HasPointValue)
                {
                    return string.Empty;
                }

                // Points earned is the behavior's value times its count, so 5 points over 3
                // occurrences gives "15 points earned". Only a product of exactly 1 is singular.
                return (BehaviorPointValue * NumberOfOccurrences) == 1
                    ? "1 point earned"
                    : (BehaviorPointValue * NumberOfOccurrences) + " points earned";
            }
        }

        public string SummaryDisplay
        {
            get
            {
                // With points, 3 occurrences of a 5-point behavior read "3x - 15 points earned".
                // Without points only "3x" is shown.
                if (HasPointValue)
                {
                    return $"{NumberOfOccurrencesDisplay} - {PointsEarnedDisplay}";
                }
                return NumberOfOccurrencesDisplay;
            }
        }
    }
}
