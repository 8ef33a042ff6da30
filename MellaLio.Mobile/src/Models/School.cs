/*
 * School stored in SQLite under its Code primary key, with names and store and house-system flags.
 */
using SQLite;

namespace MellaLio.Mobile.Models
{
    public class School
    {
        [PrimaryKey]
        public string Code { get; set; }

        public string Name { get; set; }

        public string PageName { get; set; }


        public bool IsStoreEnabled { get; set; }


        public bool IsHouseSystemEnabled { get; set; }
    }
}
