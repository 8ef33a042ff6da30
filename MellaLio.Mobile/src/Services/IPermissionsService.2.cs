/*
 * Declares permission checks; only location has a request variant, while camera is check-only.
 */
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;

namespace MellaLio.Mobile.Services;

public interface IPermissionsService
{
    Task<PermissionStatus> CheckLocationPermission();

    Task<PermissionStatus> CheckAndRequestLocationPermission();

    Task<PermissionStatus> CheckCameraPermission();
}
