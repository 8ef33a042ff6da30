/*
 * Per-school app settings persisted as a SQLite row through sqlite-net. The row holds the school
 * year name, the app version text, branding such as the title, image file name and theme color
 * code, and the default barcode type. It also holds the Show and Is flags that switch features on
 * or off, custom labels for behaviors, interventions and flex sessions, and contact details.
 */
using SQLite;

namespace MellaLio.Mobile.Models
{
    public class AppConfiguration
    {

        /// <summary>
        /// Code is the primary key, so the table can hold only one configuration row per code.
        /// </summary>
        [PrimaryKey]
        public string Code { get; set; }

        public string SchoolYearName { get; set; }

        public string CurrentAppVersion { get; set; }

        public string Title { get; set; }
        
        /// <summary>
        /// sqlite-net stores an enum column as its underlying integer by default, so renumbering
        /// BarcodeTypes members would change how existing rows are read.
        /// </summary>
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
        /// Text shown for the behaviors feature in place of a fixed name; it is set independently
        /// of ShowBehaviors.
        /// </summary>
        public string BehaviorsLabel { get; set; }

        public bool ShowBehaviorDetail { get; set; }


        public bool ShowInterventionDetail { get; set; }

        public bool ShowInterventionAttendance { get; set; }
        
        /// <summary>
        /// InterventionsLabel and FlexSessionsLabel follow the same pattern as BehaviorsLabel, each
        /// sitting beside its own Show flag.
        /// </summary>
        public string InterventionsLabel { get; set; }


        public bool ShowFlexSessionAttendance { get; set; }

        public string FlexSessionsLabel { get; set; }


        public bool ShowSurveysVoting { get; set; }


        public bool ShowHealthCheckCompletion { get; set; }


        public bool ShowHallPass { get; set; }

        public bool IsAddHallPassEnabled { get; set; }

		public bool IsScanHallPassEnabled { get; set; }

		public bool ShowHallPassDurationTimer { get; set; }


        public string ContactName { get; set; }

        public string ContactEmailAddress { get; set; }

        public string ContactPhoneNumber { get; set; }
    }
}
