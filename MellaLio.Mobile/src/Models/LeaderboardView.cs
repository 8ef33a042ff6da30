using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    /// <summary>
    /// Leaderboard view model used for
    /// leaderboards such as between schools,
    /// groups, classes, and people (in separate models)
    /// </summary>
    public class LeaderboardView
    {
        /// <summary>
        /// For prolonged loading state.
        /// This will always result in an 
        /// IsEmpty value of true.
        /// </summary>
        public LeaderboardView()
        {

        }

        /// <summary>
        /// For empty leaderboard views prior to data load.
        /// This will always result in an 
        /// IsEmpty value of true.
        /// </summary>
        public LeaderboardView(string displayName)
        {
            // SequenceNumber 0 is what marks the row as empty.
            DisplayName = displayName;
            SequenceNumber = 0;
        }

        /// <summary>
        /// The name of the student, class, house,
        /// or school to display.
        /// </summary>
        public string DisplayName
        { get; set; }

        /// <summary>
        /// The optional image for the leaderboard member
        /// such as a student, class, house, or school.
        /// </summary>
        public string ImageFileName
        { get; set; }

        /// <summary>
        /// The color code associated with the 
        /// leaderboard member.
        /// </summary>
        public string ColorCode
        { get; set; }

        /// <summary>
        /// The number of points the leaderboard member
        /// has earned.
        /// </summary>
        public int Points
        { get; set; }

        /// <summary>
        /// The sequential order of the 
        /// leaderboard member on the leaderboard.
        /// Used to display medals for 1,2,3.
        /// Zero value must be used for empty leaderboard views.
        /// </summary>
        public int SequenceNumber
        { get; set; }

        public bool HasImage => ImageFileName.IsNotNullOrEmpty();

        public string ImageUri
        {
            get
            {
                if (HasImage)
                {
                    return AppConstants.ImagesBaseUri + ImageFileName;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Empty rows show neither image, so placeholder rows show only DisplayName.
        /// </summary>
        public bool ShowImage => HasImage && (IsEmpty == false);

        public bool ShowDefaultImage => (HasImage == false) && (IsEmpty == false);

        /// <summary>
        /// "N0" adds group separators and no decimals. E.g. 12345 gives "12,345 points" under
        /// en-US. The text is always plural, so 1 shows "1 points".
        /// </summary>
        public string PointsDisplay => Points.ToString("N0") + " points";

        /// <summary>
        /// Real rankings must start at 1. Any member with SequenceNumber 0 is treated as an empty
        /// row.
        /// </summary>
        public bool IsEmpty => SequenceNumber == 0;
    }
}
