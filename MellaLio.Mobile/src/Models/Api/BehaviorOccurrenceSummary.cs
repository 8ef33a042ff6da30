/*
 * Counts how many times one behavior occurred within one school year.
 */
namespace MellaLio.Mobile.Models.Api
{
    public class BehaviorOccurrenceSummary
    {
        public Behavior Behavior { get; set; }
        public SchoolYear SchoolYear { get; set; }
        public int NumberOfOccurrences { get; set; }
    }
}
