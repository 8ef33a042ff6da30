/*
 * HealthCheckCompletion holds one day's health check state and turns it into display text.
 * HealthCheckCompletionDto carries the same three values without the computed members.
 */
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models
{
    public class HealthCheckCompletion
    {
        public DateTime CurrentDate { get; set; }

        public bool IsCompleted { get; set; }

        public HealthCheckStatuses Status { get; set; }

        /// <summary>
        /// "d" gives the current culture's short date pattern, with no time.
        /// </summary>
        public string CurrentDateString => $"{CurrentDate:d}";

        public bool IsPassed => IsCompleted && Status == HealthCheckStatuses.Pass;

        public bool IsFailed => IsCompleted && Status == HealthCheckStatuses.Fail;

        /// <summary>
        /// Status is consulted only when IsCompleted is true. An incomplete check shows "Not
        /// Completed" whatever its Status, and so does a completed one whose Status is neither Pass
        /// nor Fail.
        /// </summary>
        public string StatusDisplay
        {
            get
            {
                if (IsPassed)
                {
                    return "Completed";
                }

                if (IsFailed)
                {
                    return "Not Cleared";
                }

                return "Not Completed";
            }
        }
    }

    public class HealthCheckCompletionDto
    {
        public DateTime CurrentDate { get; set; }

        public bool IsCompleted { get; set; }

        public HealthCheckStatuses Status { get; set; }
    }
}
