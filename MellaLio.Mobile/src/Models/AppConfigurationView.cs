/*
 * Holds the school-wide app settings: feature toggles, labels, theme, default barcode type and
 * contact details. Derived members turn these into display-ready values, such as a lighter theme
 * color, an image URI and combined visibility flags. ShowLeaderboard and HasContact are ORs over
 * their parts, so one enabled part is enough to show the section.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class AppConfigurationView
    {
        public string CurrentAppVersion { get; set; }
        public string SchoolYearName { get; set; }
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
        public string BehaviorsLabel { get; set; }
        public bool ShowBehaviorDetail { get; set; }
        public bool ShowInterventionAttendance { get; set; }
        public string InterventionsLabel { get; set; }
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

        public string LightThemeColorCode
        {
            get
            {
                // ThemeColorCode is parsed as a color string before the lighter variant is built
                // from it.
                var color = Color.FromArgb(ThemeColorCode);
                // Luminosity is scaled by 1.5 while hue and saturation stay unchanged, so a
                // luminosity of 0.4 becomes 0.6. The result is returned as a hex string.
                return color.WithLuminosity(color.GetLuminosity() * 1.5f).ToHexString();
            }
        }
        public bool HasImage => ImageFileName.IsNotNullOrEmpty();
        /// <summary>
        /// The image file name is appended to the shared images base URI, and the result is empty
        /// when there is no file name.
        /// </summary>
        public string ImageUri => HasImage ? AppConstants.ImagesBaseUri + ImageFileName : string.Empty;
        /// <summary>
        /// The label gets a "Show " prefix for use as a caption, and with no label the caption is
        /// empty.
        /// </summary>
        public string SecondaryIdLabelDisplay => SecondaryIdLabel.IsNotNullOrEmpty() ? "Show " + SecondaryIdLabel : string.Empty;
        /// <summary>
        /// These two flags compare against the two barcode types named here, so any other
        /// DefaultBarcodeType value leaves both false.
        /// </summary>
        public bool IsQrCodeDefault => DefaultBarcodeType == BarcodeTypes.QrCode;
        public bool IsBarcodeDefault => DefaultBarcodeType == BarcodeTypes.Barcode;
        public bool HasContactName => ContactName.IsNotNullOrEmpty();
        public bool HasContactEmailAddress => ContactEmailAddress.IsNotNullOrEmpty();
        public bool HasContactPhoneNumber => ContactPhoneNumber.IsNotNullOrEmpty();
        /// <summary>
        /// Any one non-empty contact field is enough to show the contact section.
        /// </summary>
        public bool HasContact => HasContactName || HasContactEmailAddress || HasContactPhoneNumber;
        public bool ShowLeaderboard => ShowIndividualLeaderboard || ShowGradeLeaderboard || ShowGroupLeaderboard;
    }
}
