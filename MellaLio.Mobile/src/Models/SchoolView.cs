/*
 * Holds a school's numeric Id and Name as plain settable properties.
 */
namespace MellaLio.Mobile.Models
{
    public class SchoolView
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
