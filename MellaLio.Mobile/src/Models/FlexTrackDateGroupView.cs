/*
 * Groups flex track entries under one date, with an optional default name and a flag that turns
 * off self sign-up, and formats that date three ways for display and keys.
 */
using System.ComponentModel.DataAnnotations;
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models;

public class FlexTrackDateGroupView
{
    public FlexTrackDateGroupView() { }

    public FlexTrackDateGroupView(DateTime date)
    {
        Date = date;
    }

    public FlexTrackDateGroupView(DateTime date, string name)
    {
        Date = date;
        DefaultName = name;
    }
    
    public string DefaultName { get; set; }

    [UIHint("Date")]
    public DateTime Date { get; set; }

    public bool DisableSelfSignUp { get; set; }

    /// <summary>
    /// Fixed format with a four-digit year, then two-digit month and day, so string order matches
    /// date order regardless of culture.
    /// </summary>
    public string DateString => Date.ToString("yyyyMMdd");
    public string DateDisplay => Date.ToShortDateString();
    public string DayDateDisplay => Date.IsNotNull() ? Date.DayOfWeek + " - " + Date.Date.ToShortDateString() : "No date";
}
