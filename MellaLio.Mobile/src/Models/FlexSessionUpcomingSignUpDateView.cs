/*
 * Groups the upcoming sign-up dates and time windows for a flex session, along with a closed flag.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models;

public class FlexSessionUpcomingSignUpDateView
{
    public bool IsSignUpClosed { get; set; }

    public bool HasDates => Dates.IsNotNullOrEmpty();
    public bool HasTimes => Times.IsNotNullOrEmpty();
    /// <summary>
    /// Wraps each date in a FlexSessionSignUpDateView, and with no dates returns one blank entry
    /// instead of an empty list.
    /// </summary>
    public List<FlexSessionSignUpDateView> DateDisplays
    {
        get
        {
            if (HasDates)
                return Dates.Select(x => new FlexSessionSignUpDateView { Date = x.Date }).ToList();
            return [new FlexSessionSignUpDateView()];
        }
    }

    public List<DateTime> Dates { get; set; } = [];
    public List<FlexScheduleSignUpTimeView> Times { get; set; } = [];
}
