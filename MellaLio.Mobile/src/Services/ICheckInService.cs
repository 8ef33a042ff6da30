/*
 * Declares check-in operations: reading and validating the device location, managing available
 * check-ins by integer id, fetching remote check-in items by beacon, QR code, check-in code or
 * location, and checking attendees in and out of events, interventions and flex sessions.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Api;
using MellaLio.Mobile.Models.Enums;
using Microsoft.Maui.Devices.Sensors;

namespace MellaLio.Mobile.Services;

public interface ICheckInService
{
    /// <summary>
    /// Takes the CancellationTokenSource itself rather than a token, so the caller keeps ownership
    /// of it and decides when to cancel.
    /// </summary>
    Task<Location> GetCurrentLocation(CancellationTokenSource cts);

    Task<LocationResults> ValidateCurrentLocation(decimal latitude, decimal longitude, int radius,
        CancellationTokenSource cts, bool showLoading = false);

    /// <summary>
    /// A synchronous test against an already obtained Location; the target coordinates are decimal
    /// while MAUI Location coordinates are double.
    /// </summary>
    bool AtLocation(Location location, decimal latitude, decimal longitude, int radius);

    Task<IList<AvailableCheckInView>> GetOpenAvailableCheckInsView();

    Task<IList<AvailableCheckInView>> GetAvailableCheckInsView(string itemCode);

    Task<IList<AvailableCheckInView>> GetCheckInCodeAvailableCheckInsView(string checkInCode);

    Task<AvailableCheckInView> GetAvailableCheckInView(int id);

    /// <summary>
    /// The returned int is the id that GetAvailableCheckInView, UpdateAvailableCheckIn,
    /// CloseAvailableCheckIn and OpenAvailableCheckIn take.
    /// </summary>
    Task<int> AddAvailableCheckIn(MellaLio.Mobile.Models.CheckInMethods method, int beaconNumber, CheckInItem item);

    Task UpdateAvailableCheckIn(int id, int beaconNumber, CheckInItem item);

    Task CloseAvailableCheckIn(int id);

    Task OpenAvailableCheckIn(int id);

    Task<RemoteDataResult<CheckInItem>> GetRemoteCheckInBeaconItem(int beaconNumber);

    Task<RemoteDataResult<CheckInItem>> GetRemoteCheckInQrCodeItem(string qrCode, bool showLoading = false);

    Task<RemoteDataResult<CheckInItem>> GetRemoteCheckInCodeItem(string checkInCode, bool showLoading = false);

    Task<RemoteDataResult<CheckInItem>> GetRemoteCheckInLocationItems(bool showLoading = false);

    Task<List<CheckInItemView>> GetCheckIns(string schoolCode);

    /// <summary>
    /// Check-ins take the full AvailableCheckInView, while each check-out takes only an item id.
    /// </summary>
    Task<AttendeeResults> CheckInEventAttendee(AvailableCheckInView item);

    Task<AttendeeResults> CheckOutEventAttendee(int itemId);

    Task<AttendeeResults> CheckInInterventionAttendee(AvailableCheckInView checkInView);

    Task<AttendeeResults> CheckOutInterventionAttendee(int itemId);

    Task<AttendeeResults> CheckInFlexSessionAttendee(AvailableCheckInView checkInView);

    Task<AttendeeResults> CheckOutFlexSessionAttendee(int itemId);
}
