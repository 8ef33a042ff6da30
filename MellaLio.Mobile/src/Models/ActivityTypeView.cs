/*
 * Names a kind of activity. The name-only constructor builds an entry with Id 0 and an empty
 * description, keeping Description non-null.
 */
namespace MellaLio.Mobile.Models
{
    public class ActivityTypeView
    {
        public ActivityTypeView()
        {
        }

        public ActivityTypeView(string name)
        {
            Id = 0;
            Name = name;
            Description = string.Empty;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
