/*
 * Grade level given as a number paired with an optional display name.
 */
using SQLite;

namespace MellaLio.Mobile.Models
{
    public class GradeLevel
    {
        public int Number { get; set; }

        public string? Name { get; set; }
    }
}
