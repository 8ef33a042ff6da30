/*
 * SQLite-stored menu entry with a type, label, description, image file name, link and sort number.
 */
using SQLite;

namespace MellaLio.Mobile.Models
{
    public class AppMenuItem
    {
        /// <summary>
        /// Id is assigned by SQLite on insert, so new items should be inserted with Id left at 0.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        public AppMenuTypes Type { get; set; }

        public string Label { get; set; }

        public string ShortDescription { get; set; }

        public string ImageFileName { get; set; }
        
        public string Link { get; set; }

        public int SortOrderNumber { get; set; }
    }
}
