/*
 * Collects the app-wide settings returned by the API: current version, school year, title, image
 * and theme color, and the default barcode type. It also holds the Show and Is...Enabled flags
 * that switch each feature on or off, custom labels, contact details and the menu entries.
 */
namespace MellaLio.Mobile.Models.Api
{
    public class AppConfiguration
    {
        public string CurrentAppVersion { get; set; }
        public SchoolYear SchoolYear { get; set; }
        public string Title { get; set; }
        public BarcodeTypes DefaultBarcodeType { get; set; }
        public string SecondaryIdLabel { get; set; }
        public string ImageFileName { get; set; }
        public string ThemeColorCode { get; set; }
        public bool ShowPoints { get; set; }
        public bool ShowStarRank { get; set; }
        public bool ShowIndividualLeaderboard { get; set; }
        public bool ShowGradeLeaderboard { get; set; }
        public bool ShowGroupLeaderboard { get; set; }
        public bool ShowClasses { get; set; }
        public bool ShowRewards { get; set; }
        public bool ShowBehaviors { get; set; }
        /// <summary>
        /// Label text that goes with ShowBehaviors and ShowBehaviorDetail. The same
        /// label-plus-flags pattern follows for interventions and flex sessions.
        /// </summary>
        public string BehaviorsLabel { get; set; }
        public bool ShowBehaviorDetail { get; set; }
        public string InterventionsLabel { get; set; }
        public bool ShowInterventionDetail { get; set; }
        public bool ShowInterventionAttendance { get; set; }
        public string FlexSessionsLabel { get; set; }
        public bool ShowFlexSessionAttendance { get; set; }
        public bool ShowSurveysVoting { get; set; }
        public bool ShowHealthCheckCompletion { get; set; }
        public bool ShowHallPass { get; set; }
        public bool IsAddHallPassEnabled { get; set; }
        public bool IsScanHallPassEnabled { get; set; }
        public bool ShowHallPassDurationTimer { get; set; }
        public string ContactName { get; set; }
        public string ContactEmailAddress { get; set; }
        public string ContactPhoneNumber { get; set; }
        /// <summary>
        /// The app's menu entries, each carrying its own SortOrderNumber for placement.
        /// </summary>
        public List<AppMenuItem> AppMenuItems { get; set; }
    }
}
