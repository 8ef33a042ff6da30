/*
 * Holds a school year's Id and Name. The name-only constructor sets Id to 0, the same value the
 * parameterless constructor leaves.
 */
namespace MellaLio.Mobile.Models
{
    public class SchoolYearView
    {
        public SchoolYearView()
        {
        }
        public SchoolYearView(string name)
        {
            Id = 0;
            Name = name;
        }

        public int Id { get; set; }
        public string Name { get; set; }
    }
}
