/*
 * Declares the permission checks used for location and camera, plus a media check, each returning
 * a platform PermissionStatus.
 */
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;

namespace MellaLio.Mobile.Services
{
    public interface IPermissionsService
    {
        Task<PermissionStatus> CheckAndRequestLocationPermission();
        Task<PermissionStatus> CheckCameraPermission();
        Task<PermissionStatus> CheckLocationPermission();
        Task<PermissionStatus> CheckMediaPermissions();
    }
}
