/*
 * Result of a search for location-based items, holding one FindLocationResultTypes value exposed
 * through three bool shortcuts.
 */
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models
{
    public class FindLocationItemsResult
    {
        /// <summary>
        /// The parameterless constructor leaves Type at the enum's zero value.
        /// </summary>
        public FindLocationItemsResult()
        {

        }

        public FindLocationItemsResult(FindLocationResultTypes type)
        {
            Type = type;
        }

        public FindLocationResultTypes Type { get; set; }

        public bool HasEvents => Type == Models.Enums.FindLocationResultTypes.HasEvents;

        public bool NoEventsFound => Type == Models.Enums.FindLocationResultTypes.NoEventsFound;

        public bool NoLocationAvailable => Type == Models.Enums.FindLocationResultTypes.NoLocationAvailable;
    }

}
