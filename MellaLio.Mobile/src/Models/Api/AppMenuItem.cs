/*
 * Describes one app menu entry: its type, label, short text, image, link and numeric sort
 * position.
 */
namespace MellaLio.Mobile.Models.Api
{
    public class AppMenuItem
    {
        public AppMenuTypes Type { get; set; }
        public string Label { get; set; }
        public string ShortDescription { get; set; }
        public string ImageFileName { get; set; }
        public string Link { get; set; }
        public int SortOrderNumber { get; set; }
    }
}
