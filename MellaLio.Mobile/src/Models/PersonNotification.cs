/*
 * Notification stored in SQLite with a type, title, message, creator's id and name, and creation
 * date.
 */
using SQLite;

namespace MellaLio.Mobile.Models
{
    public class PersonNotification
    {
        /// <summary>
        /// Id has no AutoIncrement, so it must be supplied with each record.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; } 

        public NotificationTypes Type { get; set; }

        public string Title { get; set; } 

        public string Message { get; set; } 

        public int CreatedUserProfileId { get; set; }

        public string CreatedUserProfileLastName { get; set; }

        public string CreatedUserProfileFirstName { get; set; }

		public DateTime CreatedDate { get; set; }
	}
}
