/*
 * Records one instance of a Behavior with its data source, occurrence date and optional local
 * date, notes, creating user profile and creation date.
 */
namespace MellaLio.Mobile.Models.Api
{
    public class BehaviorOccurrence
    {
        public int Id { get; set; }
        public Behavior Behavior { get; set; }
        public DataSource Source { get; set; }
        public DateTime OccurrenceDate { get; set; }
        public DateTime? OccurrenceDateLocal { get; set; }
        public string Notes { get; set; }
        public UserProfile CreatedUserProfile { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
