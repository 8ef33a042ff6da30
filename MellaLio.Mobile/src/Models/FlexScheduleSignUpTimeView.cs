/*
 * Holds one weekly time window of a flex schedule, with short-time display strings and its length
 * in minutes; the bool constructor builds a placeholder entry flagged by IsDefault.
 */
using MellaLio.Mobile.Models.Enums;
using System.ComponentModel.DataAnnotations;
using DayOfWeek = MellaLio.Mobile.Models.Enums.DayOfWeek;

namespace MellaLio.Mobile.Models;

public class FlexScheduleSignUpTimeView
{
    public FlexScheduleSignUpTimeView()
    {

    }

    public FlexScheduleSignUpTimeView(bool isDefault)
    {
        IsDefault = isDefault;
    }


    public bool IsDefault { get; set; }

    public int Id { get; set; }
    public DayOfWeek Day { get; set; }

    [DataType(DataType.Time)]
    [UIHint("Time")]
    public DateTime StartTime { get; set; }

    [DataType(DataType.Time)]
    [UIHint("Time")]
    public DateTime EndTime { get; set; }

    public string StartTimeDisplay => StartTime.ToShortTimeString();
    public string EndTimeDisplay => EndTime.ToShortTimeString();
    public string TimeDisplay => StartTimeDisplay + " - " + EndTimeDisplay;
    public string DayDisplay => Day.ToString();

    /// <summary>
    /// The int cast drops fractional minutes, so 9:00 to 10:30 gives 90, and an end before the
    /// start gives a negative count.
    /// </summary>
    public int ElapsedTimeMinutes => (int)EndTime.Subtract(StartTime).TotalMinutes;
}
