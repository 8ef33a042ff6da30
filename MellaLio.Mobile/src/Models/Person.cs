/*
 * Signed-in person profile stored in SQLite, including the access token, ids, type, names and
 * photo file name.
 */
using MellaLio.Mobile.Models.Enums;
using SQLite;

namespace MellaLio.Mobile.Models
{
    public class Person
    {
        /// <summary>
        /// SchoolCode is the primary key, so at most one person row exists per school code.
        /// </summary>
        [PrimaryKey]
        public string SchoolCode { get; set; }

        public string AccessToken { get; set; }
        
        public int Id { get; set; }

        public PersonTypes Type { get; set; }

        public string? GradeLevelName { get; set; }

        public string Number { get; set; }

        public string? SecondaryNumber { get; set; }

        public string LastName { get; set; }

        public string FirstName { get; set; }

        public string? PhotoFileName { get; set; }

        public bool HasActivityCard { get; set; }
    }
}
