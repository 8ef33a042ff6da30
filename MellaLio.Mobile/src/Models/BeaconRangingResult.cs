/*
 * Outcome of a beacon ranging attempt, holding a result type and an optional error message. Each
 * bool compares Type with one BeaconRangingResultTypes value, and HasErrorMessage is computed
 * separately from the message text.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models
{
    public class BeaconRangingResult
    {
        public BeaconRangingResult()
        {

        }

        /// <summary>
        /// errorMessage defaults to null, so results built without it report HasErrorMessage as
        /// false.
        /// </summary>
        public BeaconRangingResult(BeaconRangingResultTypes type, string? errorMessage = null)
        {
            Type = type;
            ErrorMessage = errorMessage;
        }

        public BeaconRangingResultTypes Type { get; set; }

        public string? ErrorMessage { get; set; }

        public bool HasEvents => Type == Models.Enums.BeaconRangingResultTypes.HasEvents;

        public bool NoEventsFound => Type == Models.Enums.BeaconRangingResultTypes.NoEventsFound;

        public bool NoBluetoothAvailable => Type == Models.Enums.BeaconRangingResultTypes.NoBluetooth;

        public bool HasError => Type == Models.Enums.BeaconRangingResultTypes.Error;

        public bool HasErrorMessage => ErrorMessage.IsNotNullOrEmpty();
    }
}
