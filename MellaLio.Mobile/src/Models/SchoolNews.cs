/*
 * News item stored in SQLite under a supplied Id, with up to three links, contact details, a
 * headline flag and dates.
 */
using SQLite;

namespace MellaLio.Mobile.Models
{
    public class SchoolNews
    {
        [PrimaryKey]
        public int Id { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public string ImageFileName { get; set; }

        public string Link { get; set; }

        public string LinkTwo { get; set; }

        public string LinkThree { get; set; }

        public string EmailAddress { get; set; }

        public string PhoneNumber { get; set; }


        /// <summary>
        /// IsHeadline is a stored flag set with the item, not computed here.
        /// </summary>
        public bool IsHeadline { get; set; }

		public DateTime CreatedDate { get; set; }

		public DateTime UpdatedDate { get; set; }
    }
}
