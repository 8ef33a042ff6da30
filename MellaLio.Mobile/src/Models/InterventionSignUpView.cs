using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    /// <summary>
    /// Intervention sign up view model
    /// </summary>
    public class InterventionSignUpView
    {
        /// <summary>
        /// For default maps
        /// </summary>
        public InterventionSignUpView()
        {

        }

        /// <summary>
        /// For a default sign up view model for display with a custom message
        /// </summary>
        public InterventionSignUpView(string defaultDisplay)
        {
            // Id stays 0, so a default row never counts as signed up.
            DefaultDisplay = defaultDisplay;
            IsDefault = true;
        }

        /// <summary>
        /// For a pointless sign up as an ID for registering attendance
        /// </summary>
        public InterventionSignUpView(int id, string interventionName)
        {
            // Any Id above 0 makes this view count as signed up, which is how attendance uses it.
            Id = id;
            InterventionName = interventionName;
        }

        public InterventionSignUpView(int id, string interventionName, DateTime date)
        {
            Id = id;
            InterventionName = interventionName;
            SignUpDate = date;
        }

        /// <summary>
        /// The unique Id for a sign up
        /// </summary>
        public int Id
        { get; set; }

        #region INTERVENTION TYPE INFORMATION
        /// <summary>
        /// The unique Id for an intervention type
        /// </summary>
        public int InterventionTypeId
        { get; set; }

        /// <summary>
        /// The unique name for an intervention type
        /// </summary>
        public string InterventionTypeName
        { get; set; }

        /// <summary>
        /// The color code for the intervention type
        /// </summary>
        public string InterventionTypeColorCode
        { get; set; }

        /// <summary>
        /// The number of sign ups per person
        /// per type
        /// </summary>
        public int InterventionTypePersonSignUpLimit
        { get; set; }

        /// <summary>
        /// Zero or a negative limit counts as no limit.
        /// </summary>
        public bool HasInterventionTypePersonSignUpLimit => InterventionTypePersonSignUpLimit > 0;

        //default types such as Interventions or Other will have 0 or 1 as their Id
        //custom ones will start with 2
        public bool InterventionTypeIsCustom => InterventionTypeId > 1;

        /// <summary>
        /// The intervention type name for display
        /// </summary>
        public string InterventionTypeNameDisplay
        {
            get
            {
                // Default types (Id 0 or 1) show no type name and no colour.
                if(InterventionTypeIsCustom == false)
                {
                    return string.Empty;
                }

                return InterventionTypeName;
            }
        }

        /// <summary>
        /// The intervention type color for display
        /// </summary>
        public string InterventionTypeColorCodeDisplay
        {
            get
            {
                // Unlike InterventionTypeView, the fallback here is an empty string, not a fixed
                // colour.
                if (InterventionTypeIsCustom == false)
                {
                    return string.Empty;
                }

                return InterventionTypeColorCode;
            }
        }
        
        #endregion

        #region INTERVENTION INFORMATION
        /// <summary>
        /// The unique code for the intervention
        /// </summary>
        public string InterventionCode
        {
            get;
            set;
        }

        /// <summary>
        /// The unique name of the intervention
        /// </summary>
        public string InterventionName
        {
            get;
            set;
        }

        /// <summary>
        /// The description of the intervention
        /// </summary>
        public string InterventionDescription
        {
            get;
            set;
        }

        /// <summary>
        /// The image for the intervention
        /// </summary>
        public string InterventionImageFileName
        { get; set; }

        /// <summary>
        /// The start date of the intervention
        /// </summary>
        public DateTime InterventionStartDate
        {
            get;
            set;
        }

        /// <summary>
        /// The start time of the intervention
        /// </summary>
        public DateTime? InterventionStartTime
        {
            get;
            set;
        }

        /// <summary>
        /// The end time of the intervention
        /// </summary>
        public DateTime? InterventionEndTime
        {
            get;
            set;
        }

        /// <summary>
        /// The location of the intervention
        /// </summary>
        public string InterventionLocationText
        {
            get;
            set;
        }

        /// <summary>
        /// The associated school location
        /// </summary>
        public string InterventionLocationName
        {
            get;
            set;
        }

        /// <summary>
        /// The geographic latitude of the intervention
        /// </summary>
        public decimal InterventionLocationLatitude
        { get; set; }

        /// <summary>
        /// The geographic longitude of the intervention
        /// </summary>
        public decimal InterventionLocationLongitude
        { get; set; }

        /// <summary>
        /// The associated link for the intervention
        /// </summary>
        public string InterventionLink
        {
            get;
            set;
        }

        /// <summary>
        /// The point value of the intervention
        /// </summary>
        public int InterventionPointValue { get; set; }

        /// <summary>
        /// If sign ups are managed by date
        /// which is a one time sign up for one date
        /// if false, sign ups are managed by days and times
        /// which is a repeated sign up
        /// </summary>
        public bool InterventionManageSignUpByDate
        { get; set; }

        /// <summary>
        /// If a user can sign themselves up for an intervention
        /// and un-sign themselves up
        /// </summary>
        public bool InterventionAllowSelfSignUpCancel
        { get; set; }

        /// <summary>
        /// If the person sign up limit should be enforced
        /// for the intervention type
        /// </summary>
        public bool InterventionEnforcePersonSignUpLimit { get; set; }

        /// <summary>
        /// Notes about the intervention
        /// </summary>
        public string InterventionNotes
        { get; set; }
        #endregion

        #region COMPUTED INTERVENTION PROPERTIES
        public bool HasInterventionImage => InterventionImageFileName.IsNotNullOrEmpty();

        public string InterventionImageUri
        {
            get
            {
                if (HasInterventionImage)
                {
                    // Plain concatenation. The file name is appended to ImagesBaseUri exactly as
                    // stored.
                    return AppConstants.ImagesBaseUri + InterventionImageFileName;
                }

                return string.Empty;
            }
        }

        public string InterventionStartDateDisplay => InterventionStartDate.ToShortDateString();

        /// <summary>
        /// DayOfWeek prints the enum name, which does not follow the culture. The date part uses
        /// the current culture.
        /// </summary>
        public string InterventionStartDateDayDisplay => $"{InterventionStartDate.DayOfWeek} - {InterventionStartDateDisplay}";

        public bool InterventionHasStartTime => InterventionStartTime.HasValue;

        public bool InterventionHasEndTime => InterventionEndTime.HasValue;

        public string InterventionStartTimeDisplay
        {
            get
            {
                if(InterventionHasStartTime)
                {
                    // "t" is the current culture's short time pattern.
                    return $"{InterventionStartTime.Value:t}";
                }

                return string.Empty;
            }
        }

        public string InterventionEndTimeDisplay
        {
            get
            {
                if (InterventionHasEndTime)
                {
                    return $"{InterventionEndTime.Value:t}";
                }

                return string.Empty;
            }
        }

        public string InterventionTimeDisplay
        {
            get
            {
                // An end time without a start time shows nothing.
                if (InterventionHasStartTime)
                {
                    if (InterventionHasEndTime)
                    {
                        return InterventionStartTimeDisplay + " - " + InterventionEndTimeDisplay;
                    }

                    return InterventionStartTimeDisplay;
                }

                return string.Empty;
            }
        }

        public bool InterventionHasLocationText => InterventionLocationText.IsNotNullOrEmpty();

        public bool InterventionHasSchoolLocation => InterventionLocationName.IsNotNullOrEmpty();

        public bool InterventionHasLocation => InterventionHasLocationText || InterventionHasSchoolLocation;

        public string InterventionLocationDisplay
        {
            get
            {
                // Free-text location wins over the school location name when both are set.
                if(InterventionHasLocationText)
                {
                    return InterventionLocationText;
                }
                else if(InterventionHasSchoolLocation)
                {
                    return InterventionLocationName;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The short form is only used when the location follows a time. A location shown alone
        /// stays full length.
        /// </summary>
        public string InterventionLocationShortDisplay => InterventionLocationDisplay.Truncate(18);

        public string InterventionTimeLocationDisplay
        {
            get
            {
                // Time and location together use the truncated location to keep the line short.
                if(InterventionHasStartTime && InterventionHasLocation)
                {
                    return InterventionTimeDisplay + " (" + InterventionLocationShortDisplay + ")";
                }
                else if(InterventionHasStartTime)
                {
                    return InterventionTimeDisplay;
                }
                else if(InterventionHasLocation)
                {
                    return InterventionLocationDisplay;
                }

                return string.Empty;
            }
        }

        public bool InterventionHasDescription => InterventionDescription.IsNotNullOrEmpty();

        public bool InterventionHasLink => InterventionLink.IsNotNullOrEmpty();

        public string InterventionLinkDisplay => InterventionLink.Truncate(45);

        public bool InterventionHasPointValue => InterventionPointValue > 0;

        public string InterventionPointValueDisplay
        {
            get
            {
                // The singular is used only for exactly 1; 0 shows "0 points".
                if(InterventionPointValue == 1)
                {
                    return $"1 point";
                }

                return $"{InterventionPointValue} points";
            }
        }

        public bool HasInterventionNotes => InterventionNotes.IsNotNullOrEmpty();
        #endregion

        /// <summary>
        /// The type of the sign up
        /// </summary>
        public InterventionSignUpTypes Type
        {
            get;
            set;
        }

        public DateTime? SignUpDate
        {
            get;
            set;
        }

        public string SignUpDateDisplay
        {
            get
            {
                if(SignUpDate == null)
                {
                    return string.Empty;
                }

                return SignUpDate.Value.ToShortDateString();
            }
        }

        public string SignUpDateDayDisplay
        {
            get
            {
                if(SignUpDate == null)
                {
                    return string.Empty;
                }

                return $"{SignUpDate.Value.DayOfWeek} - {SignUpDate.Value.ToShortDateString()}";
            }
        }

        //NOTE:
        //used for sign ups
        public string InterventionNameSignUpDateDisplay => InterventionName + " - " + SignUpDateDisplay;

        /// <summary>
        /// Optional notes about the sign up
        /// </summary>
        public string Notes
        { get; set; }

        public bool HasNotes => Notes.IsNotNullOrEmpty();

        //created by
        public string CreatedUserProfileLastName
        { get; set; }

        public string CreatedUserProfileFirstName
        { get; set; }

        public string CreatedUserProfileFirstInitialLastName
        { get; set; }

        public DateTime CreatedDate
        {
            get;
            set;
        }

        /// <summary>
        /// Type of limits on how many interventions 
        /// a person can sign up for
        /// </summary>
        public PersonSignUpLimitTypes PersonSignUpLimitType
        { get; set; }

        /// <summary>
        /// The number of sign ups allowed per person
        /// per type
        /// </summary>
        public int? PersonSignUpLimit
        { get; set; }

        /// <summary>
        /// If the person can sign up 
        /// for a particular date which is within 
        /// the 7 day window
        /// </summary>
        public bool IsAvailable
        { get; set; }

        /// <summary>
        /// If the person is over the sign up limit
        /// for an intervention type
        /// </summary>
        public bool IsOverSignUpLimit
        { get; set; }
        #region COMPUTED INTERVENTION SIGN UP  PROPERTIES
        public string DefaultDisplay
        {
            get; set;
        }

        public bool IsDefault
        { get; set; }

        /// <summary>
        /// A signed-up state is inferred from Id alone. Default and unsaved rows keep Id 0.
        /// </summary>
        public bool IsSignedUp => Id > 0;

        public bool IsNotSignedUp => IsSignedUp == false;

        /// <summary>
        /// Availability and the limit are both required. Being signed up is not considered here;
        /// CanSelect adds it.
        /// </summary>
        public bool CanSignUp => IsAvailable && (IsOverSignUpLimit == false);

        public string IsSignedUpLabel
        {
            get
            {
                // Any type other than SelfSignUp is labelled as assigned by its creator.
                if (Type == InterventionSignUpTypes.SelfSignUp)
                {
                    return "Signed Up";
                }

                return "Assigned by " + CreatedUserProfileFirstInitialLastName;
            }
        }

        public string SignUpIcon
        {
            get
            {
                // The order here is kept the same in SignUpIcon, SignUpMessage and SignUpColor. An
                // existing sign up wins over the limit, and the limit wins over availability, so
                // an available but over-limit row shows the warning.
                if(IsSignedUp)
                {
                    return FaSolid.CheckCircle;
                }

                if(IsOverSignUpLimit)
                {
                    return "⚠";
                }

                if(IsAvailable)
                {
                    // Signed-up and available rows share this icon and colour; only SignUpMessage
                    // tells them apart.
                    return FaSolid.CheckCircle;
                }

                //not available
                return "×";
            }
        }

        public string SignUpMessage
        {
            get
            {
                if(IsSignedUp)
                {
                    return "Already signed up";
                }

                if(IsOverSignUpLimit)
                {
                    return "Sign up limit reached";
                }

                if(IsAvailable)
                {
                    return "Sign up available";
                }

                //not available
                return "Not available";
            }
        }

        public string SignUpColor
        {
            get
            {
                if (IsSignedUp)
                {
                    // The colour is looked up in the app resources on every read, so the
                    // DarkGreenColor and DarkRedColor keys must exist there.
                    return ResourceHelper.FindResource<Color>("DarkGreenColor").ToHexString();
                }

                if (IsOverSignUpLimit)
                {
                    return ResourceHelper.FindResource<Color>("DarkRedColor").ToHexString();
                }

                if (IsAvailable)
                {
                    return ResourceHelper.FindResource<Color>("DarkGreenColor").ToHexString();
                }

                //not available
                return ResourceHelper.FindResource<Color>("DarkRedColor").ToHexString();
            }
        }

        /// <summary>
        /// If the user can select the sign up when selecting sign ups
        /// </summary>
        public bool CanSelect => IsSignedUp || CanSignUp;

        /// <summary>
        /// ToLocalTime treats a Utc or Unspecified CreatedDate as UTC. A value already of Local
        /// kind comes back unchanged.
        /// </summary>
        public DateTime CreatedDateLocal => CreatedDate.ToLocalTime();

        /// <summary>
        /// "g" is the current culture's short date plus short time.
        /// </summary>
        public string CreatedDateLocalString => $"{CreatedDateLocal:g}";
        #endregion
    }
}
