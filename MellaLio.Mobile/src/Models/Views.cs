using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    /// <summary>
    /// A person for display with info and photo
    /// </summary>
    public class PersonView
    {
        #region PERSON INFORMATION
        /// <summary>
        /// The type: staff or student
        /// </summary>
        public PersonTypes Type
        { get; set; }
        #endregion

        #region STUDENT INFORMATION
        /// <summary>
        /// The grade level name
        /// </summary>
        public string GradeLevelName
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// The unique person number
        /// </summary>
        public string Number
        { get; set; }

        /// <summary>
        /// The secondary unique person number
        /// also called the "alternate student number"
        /// </summary>
        public string SecondaryNumber
        { get; set; }

        /// <summary>
        /// The person's last name
        /// </summary>
        public string LastName
        {
            get;
            set;
        }

        /// <summary>
        /// The person's first name
        /// </summary>
        public string FirstName
        {
            get;
            set;
        }

        /// <summary>
        /// The file name of the person's photo in a string
        /// </summary>
        public string PhotoFileName
        {
            get;
            set;
        }

        /// <summary>
        /// Does the student have an Activity Card to indicate
        /// participation in the Educational Activity Program
        /// </summary>
        public bool HasActivityCard { get; set; }
        #region PERSON INFORMATION
        /// <summary>
        /// Any type other than Student is treated as staff in GradeLevelDisplay.
        /// </summary>
        public bool IsStudent => Type == PersonTypes.Student;
        #endregion

        #region COMPUTED PROPERTIES
        /// <summary>
        /// There is no null check, so a missing name leaves the single space at the start or end.
        /// </summary>
        public string NameDisplay => FirstName + " " + LastName;

        /// <summary>
        /// FirstName must have at least one character, because indexing [0] throws on an empty
        /// string. The result ends with a space after the initial.
        /// </summary>
        public string LastNameFirstInitialDisplay => $"{LastName}, {FirstName[0]}. ";

        /// <summary>
        /// The "# " prefix is added even when Number is empty. Use HasNumber to hide the field.
        /// </summary>
        public string NumberDisplay => "# " + Number;

        public string SecondaryNumberDisplay => "# " + SecondaryNumber;

        #region STUDENT INFORMATION
        /// <summary>
        /// Every non-student gets "STAFF", and GradeLevelName is ignored for them.
        /// </summary>
        public string GradeLevelDisplay =>
            IsStudent ? "Grade: " + GradeLevelName : "STAFF";
        #endregion

        public bool HasPhoto => PhotoFileName.IsNotNullOrEmpty();

        public string PhotoUri
        {
            get
            {
                if (HasPhoto)
                {
                    // Photos use PhotosBaseUri, not the ImagesBaseUri used for badges and
                    // intervention images.
                    return AppConstants.PhotosBaseUri + PhotoFileName;
                }

                return string.Empty;
            }
        }

        public bool HasNumber => Number.IsNotNullOrEmpty();

        public bool HasSecondaryNumber => SecondaryNumber.IsNotNullOrEmpty();
        #endregion
    }

    /// <summary>
    /// A person for display with point and star information
    /// </summary>
    public class PersonPointView
    {
        public string PeriodName
        {
            get;
            set;
        }

        public int NumberOfPoints
        {
            get;
            set;
        }

        public int NumberOfGuestPoints
        {
            get;
            set;
        }

        public int NumberOfManualPoints
        {
            get;
            set;
        }

        public int NumberOfGrayPoints
        {
            get;
            set;
        }

        public int NumberOfGrayGuestPoints
        {
            get;
            set;
        }

        public int NumberOfGrayManualPoints
        {
            get;
            set;
        }

        public int NumberOfActivities
        {
            get;
            set;
        }

        public int NumberOfEvents
        {
            get;
            set;
        }

        public int PercentileRank
        {
            get;
            set;
        }

        public int StarRank
        {
            get;
            set;
        }

        public int TotalPoints
        {
            get;
            set;
        }

        public int TotalGrayPoints
        {
            get;
            set;
        }
    }

    public class PersonPeriodPointSummaryView
    {
        public string PeriodName
        {
            get;
            set;
        }

        public int TotalPoints
        {
            get;
            set;
        }

        public int StarRank
        {
            get;
            set;
        }

        //used by students
        public int PointsRedeemed
        { get; set; }
        /// <summary>
        /// Remaining points never go below zero. E.g. 120 total and 150 redeemed gives 0, not -30.
        /// </summary>
        public int PointsRemaining
        {
            get
            {
                var dif = TotalPoints - PointsRedeemed;

                if(dif <= 0)
                {
                    return 0;
                }

                return dif;
            }
        }

    }

    public class PersonBadgeView
    {
        public PersonBadgeView()
        {
            
        }

        /// <summary>
        /// Id stays 0, so a badge built this way counts as the default badge.
        /// </summary>
        public PersonBadgeView(string imageFileName)
        {
            ImageFileName = imageFileName;
        }

        /// <summary>
        /// The unique badge id
        /// </summary>
        public int Id
        {
            get;
            set;
        }

        /// <summary>
        /// The unique badge name
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// The file name of the badge image
        /// </summary>
        public string ImageFileName
        {
            get;
            set;
        }

        /// <summary>
        /// Telling if this is a point badge or redemption badge
        /// </summary>
        public BadgeTypes Type
        {
            get;
            set;
        }

        /// <summary>
        /// Id 0 marks the default badge.
        /// </summary>
        public bool IsDefault => Id == 0;

        /// <summary>
        /// There is no empty check, so a missing file name yields the bare ImagesBaseUri.
        /// </summary>
        public string ImageUri => AppConstants.ImagesBaseUri + ImageFileName;
    }

    public class PersonNotificationView
    {
        /// <summary>
        /// The unique id of the notification
        /// Needed to delete individual notifications
        /// and alerts
        /// </summary>
        public int Id
        {
            get;
            set;
        }

        /// <summary>
        /// The type of notification
        /// </summary>
        public NotificationTypes Type { get; set; }

        /// <summary>
        /// The notification's title
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// The notification's message
        /// </summary>
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// The notification's message truncated for display
        /// </summary>
        public string MessageShortDisplay => Message.Truncate(35);

        /// <summary>
        /// The last name of the person who created the notification
        /// </summary>
        public string CreatedUserProfileLastName
        {
            get;
            set;
        }

        /// <summary>
        /// The first name of the person who created the notification
        /// </summary>
        public string CreatedUserProfileFirstName
        {
            get;
            set;
        }

        public bool HasCreatedUserProfileLastName => CreatedUserProfileLastName.IsNotNullOrEmpty();

        public bool HasCreatedUserProfileFirstName => CreatedUserProfileFirstName.IsNotNullOrEmpty();

        public string CreatedUserProfileLastNameFirstInitial
        {
            get
            {
                // The initial form needs both names. Otherwise only the last name is returned,
                // even if just the first name is present. Substring(0, 1) is reached only after
                // HasCreatedUserProfileFirstName confirms a non-empty name.
                if(HasCreatedUserProfileLastName && HasCreatedUserProfileFirstName)
                {
                    return CreatedUserProfileLastName + ", " + CreatedUserProfileFirstName.Substring(0, 1);
                }

                //no first name
                return CreatedUserProfileLastName;
            }
        }

        public string CreatedUserProfileFirstInitialLastName
        {
            get
            {
                if (HasCreatedUserProfileLastName && HasCreatedUserProfileFirstName)
                {
                    return CreatedUserProfileFirstName.Substring(0, 1) + ". " + CreatedUserProfileLastName;
                }

                //no first name
                return CreatedUserProfileLastName;
            }
        }

        public string CreatedUserProfileDisplay
        {
            get
            {
                // With no names this reads "Added by " followed by nothing.
                return $"Added by {CreatedUserProfileFirstInitialLastName}";
            }
        }

        /// <summary>
        /// The date the notification was created UTC
        /// </summary>
        public DateTime CreatedDate
        {
            get;
            set;
        }

        /// <summary>
        /// CreatedDate is stored in UTC; ToLocalTime converts it unless its Kind is already Local.
        /// </summary>
        public DateTime CreatedDateLocal => CreatedDate.ToLocalTime();

        public string CreatedDateLocalDisplay => $"{CreatedDateLocal:g}";

        public string CreatedDateLocalReceivedDisplay => "Received " + CreatedDateLocalDisplay;

        public string CreatedDateLocalTitleDisplay => CreatedDateLocalDisplay + " - " + Title;

        public string Icon
        {
            get
            {
                // Event and EventAttendees share a glyph, and so do Activity and ActivitySignUps.
                // Any type not listed falls to the default glyph.
                switch (Type)
                {
                    case NotificationTypes.News: return "\uF518";
                    case NotificationTypes.Event: return "\uF133";
                    case NotificationTypes.Tickets: return "\uF02E";
                    case NotificationTypes.Activity: return "\uF675";
                    case NotificationTypes.Group: return "\uF500";
                    case NotificationTypes.Survey: return FaSolid.CheckCircle;
                    case NotificationTypes.Poll: return "☑";

                    case NotificationTypes.Intervention: return "\uF1CD";

                    case NotificationTypes.Students: return "\uF0C0";
                    case NotificationTypes.EventAttendees: return "\uF133";
                    case NotificationTypes.Staff: return "\uF2BD";

                    case NotificationTypes.Reward: return "\uF559";
                    case NotificationTypes.House: return FaSolid.Home;
                    case NotificationTypes.Class: return "\uE195";
                    case NotificationTypes.Behavior: return "\uF087";

                    case NotificationTypes.InterventionSignUps: return "\uF4FC";

                    case NotificationTypes.RedemptionsNotReceived: return "\uF06B";

                    case NotificationTypes.ActivitySignUps: return "\uF675";
                    case NotificationTypes.HallPass: return "\uF7F3";
                    case NotificationTypes.Emergency: return "⚠";
                    case NotificationTypes.FlexSession: return "\uF017";

                    case NotificationTypes.FlexSessionSignUps: return "\uF4FD";

                    //default
                    default:
                        return "\uF0A2";
                }
            }
        }
    }

    /// <summary>
    /// If there are multiple polls, they are shown first to the user in a list.
    /// This contains the info to show the user in the list.
    /// </summary>
    public class PollInvitationView
    {
        /// <summary>
        /// The unique security token for the poll invitation.
        /// </summary>
        public string InvitationToken
        {
            get;
            set;
        }

        /// <summary>
        /// The name of the poll.
        /// </summary>
        public string PollName
        {
            get;
            set;
        }

        /// <summary>
        /// If the link has been sent to the user.
        /// </summary>
        public bool IsDelivered
        {
            get;
            set;
        }

        /// <summary>
        /// The date the link was sent to the user.
        /// </summary>
        public DateTime? DeliveredDate
        {
            get;
            set;
        }

        /// <summary>
        /// If the user has opened and saved a response
        /// on the form.
        /// </summary>
        public bool IsCompleted
        {
            get;
            set;
        }

        /// <summary>
        /// The date that the user opened and saved the response.
        /// </summary>
        public DateTime? CompletedDate
        {
            get;
            set;
        }

        /// <summary>
        /// The date the poll closes.
        /// </summary>
        public DateTime IsValidTo
        {
            get;
            set;
        }

        /// <summary>
        /// If it's the default with a message displayed.
        /// </summary>
        public bool IsDefault
        {
            get;
            set;
        }

        /// <summary>
        /// IsValidTo must be in UTC, since it is compared with UtcNow. A poll is still open at the
        /// exact closing instant. Each read checks the clock again, so the status can change
        /// between reads.
        /// </summary>
        public bool IsOpen => DateTime.UtcNow <= IsValidTo;

        public bool IsClosed => DateTime.UtcNow > IsValidTo;

        /// <summary>
        /// Available, completed and expired do not overlap. A completed poll is never available or
        /// expired, whatever the date.
        /// </summary>
        public bool IsAvailable => IsOpen && (IsCompleted == false);

        /// <summary>
        /// A completed poll stays in this set even after it closes.
        /// </summary>
        public bool IsAvailableOrCompleted => IsOpen || IsCompleted;

        public bool IsExpired => IsClosed && (IsCompleted == false);

        public string StatusDisplay
        {
            get
            {
                // Default rows show no status. Icon has no default check and still picks a glyph
                // from the dates.
                if(IsDefault)
                {
                    return string.Empty;
                }

                //not completed, poll is open
                if(IsAvailable)
                {
                    return "Available";
                }
                //is completed
                else if(IsCompleted)
                {
                    return "Completed";
                }
                //is expired
                else if(IsExpired)
                {
                    return "Expired";
                }

                //default
                return string.Empty;
            }
        }

        public string Icon
        {
            get
            {
                //not completed, poll is open
                if(IsAvailable)
                {
                    return "\uF0C1";
                }
                //is completed
                else if(IsCompleted)
                {
                    return "\uF735";
                }
                //is expired
                else if(IsExpired)
                {
                    return "\uF506";
                }

                //default
                return "\uF07B";
            }
        }

        public string DateDisplay
        {
            get
            {
                if (IsDefault)
                {
                    return "No polls available";
                }

                //not completed, poll is open
                if (IsAvailable)
                {
                    // IsValidTo is converted from UTC to local only for display.
                    return $"Open until {IsValidTo.ToLocalTime():d}";
                }
                //is completed
                else if (IsCompleted)
                {
                    // Convert.ToDateTime on a null CompletedDate gives DateTime.MinValue instead
                    // of throwing.
                    var completedDateLocal = Convert.ToDateTime(CompletedDate).ToLocalTime();

                    return $"{completedDateLocal:d}";
                }
                //is expired
                else if (IsExpired)
                {
                    // The closing date is shown in local time and uses the culture's short date.
                    return $"Closed on {IsValidTo.ToLocalTime():d}";
                }

                //default
                return string.Empty;
            }
        }
    }

    public class CountryView
    {
        /// <summary>
        /// The unique two character country code
        /// </summary>
        public string Code
        {
            get;
            set;
        }

        /// <summary>
        /// The unique name of the country
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// False for all records in the database.
        /// If true, a message is displayed instead.
        /// </summary>
        public bool IsDefault
        {
            get;
            set;
        }
    }

    public class StateView
    {
        /// <summary>
        /// The unique two character state code
        /// </summary>
        public string Code
        {
            get;
            set;
        }

        /// <summary>
        /// The unique name of the state
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// False for all records in the database.
        /// If true, a message is displayed instead.
        /// </summary>
        public bool IsDefault
        {
            get;
            set;
        }

    }
}
