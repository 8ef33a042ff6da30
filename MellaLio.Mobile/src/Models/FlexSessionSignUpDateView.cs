/*
 * One entry in a list of sign-up dates. A null Date makes the entry a "No sign up dates available"
 * placeholder; otherwise it shows the weekday and the culture's short date, such as "Monday - "
 * followed by the date.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models;

public class FlexSessionSignUpDateView
{
    public FlexSessionSignUpDateView()
    {
    }

    /// <summary>
    /// Sets only IsDefault and leaves Date null, so DateDisplay shows the placeholder text.
    /// </summary>
    public FlexSessionSignUpDateView(bool isDefault)
    {
        IsDefault = isDefault;
    }
    
    public FlexSessionSignUpDateView(DateTime date) => Date = date;

    public bool IsDefault { get; set; }
    public DateTime? Date { get; set; }

    public bool HasDate => Date.HasValue;
    public string DateDisplay => HasDate ? $"{Date.Value.DayOfWeek} - {Date.Value.ToShortDateString()}" : "No sign up dates available";
}
