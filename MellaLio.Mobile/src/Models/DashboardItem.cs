/*
 * Dashboard tile data with a type, text, icon, an optional image and a dark color. LightColor
 * derives a lighter color from DarkColor on each read.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models
{
    public class DashboardItem
    {
        public DashboardItemType Type { get; set; }

        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Icon { get; set; }

        public string ImageUri { get; set; }

        public string DarkColor { get; set; }


        public bool HasImage => ImageUri.IsNotNullOrEmpty();

        public bool IsLogo => Type == DashboardItemType.Logo;

        public bool IsNews => Type == DashboardItemType.News;

        public bool IsEmergency => Type == DashboardItemType.Emergency;


        /// <summary>
        /// DarkColor is parsed as a hex ARGB string, its luminosity is scaled by 1.5 (for example
        /// 0.4 becomes 0.6), and the result is returned as a hex string.
        /// </summary>
        public string LightColor
        {
            get
            {
                var color = Microsoft.Maui.Graphics.Color.FromArgb(DarkColor);

                return color.WithLuminosity(color.GetLuminosity() * 1.5F).ToHexString();
            }
        }
    }
}
