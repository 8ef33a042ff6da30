/*
 * Locally stored record of one check-in, holding either event or intervention codes and names,
 * arrival and departure times, and creation dates.
 */
using MellaLio.Mobile.Helpers;
using SQLite;

namespace MellaLio.Mobile.Models
{
    public class CheckIn
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public CheckInItemTypes Type { get; set; }

        public string SchoolCode { get; set; }

        public int AttendeeId { get; set; }
        public string EventCode { get; set; } 
        public string EventName { get; set; }

        public string InterventionCode { get; set; }
        public string InterventionName { get; set; }

        public DateTime ArrivedDateLocal { get; set; }

        public DateTime? DepartedDateLocal { get; set; }

        public bool IsTicketed { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime UpdatedDate { get; set; }


        /// <summary>
        /// Type == 0 matches the enum's zero value, which is also what a Type never set holds, so
        /// such rows count as events.
        /// </summary>
        public bool IsEvent => Type.IsNull() || Type == 0;

        /// <summary>
        /// Only the date parts are compared, so any CreatedDate earlier on the local current day
        /// counts as current.
        /// </summary>
        public bool IsCurrentDate => CreatedDate.Date == DateTime.Now.Date;
    }
}
