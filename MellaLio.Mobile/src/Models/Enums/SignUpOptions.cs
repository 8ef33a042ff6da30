/*
 * Two sign-up scopes whose Display names supply readable labels for interfaces.
 */
using System.ComponentModel.DataAnnotations;

namespace MellaLio.Mobile.Models.Enums;

public enum SignUpOptions
{
    [Display(Name = "Single Date")]
    SingleDate = 0,
    [Display(Name = "All Dates")]
    AllDates = 1
}
