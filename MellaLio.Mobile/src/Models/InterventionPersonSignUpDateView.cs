using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    /// <summary>
    /// Intervention person's sign up
    /// for a specific date and what sign ups occurs on that date
    /// </summary>
    public class InterventionPersonSignUpDateView
    {
        /// <summary>
        /// The sign up date
        /// </summary>
        public DateTime? Date { get; set; }

        public string DateString
        {
            get
            {
                if (Date == null)
                {
                    return string.Empty;
                }

                // Fixed yyyyMMdd format, independent of culture, so the string sorts in date order
                // and works as a key. A null Date gives an empty key.
                return Date.Value.ToString("yyyyMMdd");
            }
        }

        public string DateDisplay
        {
            get
            {
                if(Date == null)
                {
                    return string.Empty;
                }

                var day = Date.Value.DayOfWeek.ToString();
                var date = Date.Value.ToShortDateString();

                return $"{day} - {date}";
            }
        }

        /// <summary>
        /// The interventions that a person has signed up for
        /// for a specific date
        /// </summary>
        public List<InterventionSignUpView> SignUps { get; set; } = new();

        public bool HasSignUps => SignUps.IsNotNullOrEmpty();

        /// <summary>
        /// The number of sign ups that are enforced
        /// with the sign up limit for a specific date
        /// </summary>
        public int EnforceLimitSignedUpCount
        {
            get
            {
                // Counts only sign ups that both enforce the type limit and are signed up (Id >
                // 0). Unsigned rows and types that do not enforce the limit never add to the
                // count.
                return SignUps
                    .Where(x => x.InterventionEnforcePersonSignUpLimit == true)
                    .Count(x => x.IsSignedUp == true);
            }
        }
    }
}
