using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    /// <summary>
    /// Intervention upcoming sign up view model
    /// </summary>
    public class InterventionUpcomingSignUpView
    {
        /// <summary>
        /// The available dates of sign ups
        /// which are one time sign ups
        /// where the sign up is managed by date
        /// </summary>
        public List<DateTime> Dates { get; set; } = new();

        /// <summary>
        /// The available times of sign ups
        /// are repeatable sign ups
        /// where the sign up is managed by
        /// day and time
        /// </summary>
        public List<InterventionSignUpTimeView> Times { get; set; } = new();

        /// <summary>
        /// If sign ups are closed
        /// if this value is true, the rest of the values aren't needed
        /// </summary>
        public bool IsSignUpClosed { get; set; }

        /// <summary>
        /// Dates decides between real date rows and the single placeholder row in DateDisplays.
        /// </summary>
        public bool HasDates => Dates.IsNotNullOrEmpty();

        public List<InterventionSignUpDateView> DateDisplays
        {
            get
            {
                // With no dates, one row with a null Date is returned, so the list shows a single
                // "No sign up dates available" line instead of nothing. x.Date drops the time of
                // day.
                if (HasDates)
                {
                    //return sign up dates and related info
                    return Dates
                        .Select(x => new InterventionSignUpDateView
                        {
                            Date = x.Date,
                        })
                        .ToList();
                }

                //there are no sign up dates available
                return new List<InterventionSignUpDateView>
                {
                    new InterventionSignUpDateView()
                };
            }
        }

        /// <summary>
        /// Times are repeatable day-and-time sign ups and have no placeholder row, unlike Dates.
        /// </summary>
        public bool HasTimes => Times.IsNotNullOrEmpty();
    }

    /// <summary>
    /// Intervention sign up date view model
    /// for display purposes containing the sign up date
    /// </summary>
    public class InterventionSignUpDateView
    {
        public InterventionSignUpDateView()
        { 

        }

        /// <summary>
        /// The sign up date
        /// </summary>
        public DateTime? Date { get; set; }

        public bool HasDate => Date != null;

        public string DateDisplay
        {
            get
            {
                // A null Date only comes from the placeholder row built in DateDisplays.
                if (HasDate)
                {
                    // DayOfWeek.ToString gives the enum name, which does not follow the culture.
                    // ToShortDateString does follow the current culture.
                    var day = Date.Value.DayOfWeek.ToString();
                    var date = Date.Value.ToShortDateString();

                    return $"{day} - {date}";
                }

                return "No sign up dates available";
            }
        }
    }

    public class InterventionSignUpTimeView
    {
        public Enums.DayOfWeek Day { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        /// <summary>
        /// Day is the app's own Enums.DayOfWeek and is shown by its enum name.
        /// </summary>
        public string DayDisplay => Day.ToString();

        public string StartTimeDisplay => StartTime.ToShortTimeString();

        public string EndTimeDisplay => EndTime.ToShortTimeString();

        /// <summary>
        /// Only the time of day is shown. The date parts of StartTime and EndTime never appear.
        /// </summary>
        public string TimeDisplay => StartTimeDisplay + " - " + EndTimeDisplay;
    }
}
