/*
 * Describes one entry of the app menu: its label, short description, optional image and link, and
 * sort number. Icon picks a glyph from the menu type alone, ignoring the other fields. Each glyph
 * is a single character in the Unicode private-use range, shown as an icon only by a font that
 * defines it.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class AppMenuItemView
    {
        public AppMenuTypes Type { get; set; }
        public string Label { get; set; }
        public string ShortDescription { get; set; }
        public string ImageFileName { get; set; }
        public string Link { get; set; }
        public int SortOrderNumber { get; set; }

        /// <summary>
        /// HasImage and HasLink only test for a non-empty string. They do not check that the file
        /// or the link exists.
        /// </summary>
        public bool HasImage => ImageFileName.IsNotNullOrEmpty();
        public bool HasLink => Link.IsNotNullOrEmpty();

        public string Icon
        {
            get
            {
                // Each listed menu type maps to one fixed glyph. Any type without a case,
                // including HallPasses-like types not listed here, falls back to the list glyph,
                // so the menu never gets an empty icon.
                switch (Type)
                {
                    case AppMenuTypes.Profile:
                        return "\uf007";  //Person
                    case AppMenuTypes.Activities:
                        return "\uf675";  //Hand Holding
                    case AppMenuTypes.Events:
                        return "\uf133";  //Calendar
                    case AppMenuTypes.HallPasses:
                        return "\uf7f3";  //Hall pass
                    case AppMenuTypes.Interventions:
                        return "\uf1cd";  //Life Ring
                    case AppMenuTypes.InterventionSignUps:
                        return "\uf4ff";  //Square Plus
                    case AppMenuTypes.Leaderboards:
                        return "\uf0cb";  //List OL
                    case AppMenuTypes.Voting:
                        return "\uf735";  //Person Booth
                    case AppMenuTypes.Surveys:
                        return "\uf733";  //Notepad
                    case AppMenuTypes.SchoolWebPage:
                        return "\uf0ac";  //Earth
                    case AppMenuTypes.Store:
                        return "\uf07a";  //Cart
                    case AppMenuTypes.FlexSessions:
                        return "\uf017";  //Clock
                    case AppMenuTypes.FlexSessionSignUps:
                        return "\uf4fd";  //square-plus-o
                    case AppMenuTypes.CustomLink:
                        return "\uf0c1";  //link
                    default:
                        return "\uf03a";  //List
                }
            }
        }
    }
}
