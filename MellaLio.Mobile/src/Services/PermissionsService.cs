/*
 * Checks, and where needed requests, location-when-in-use and camera permissions through MAUI
 * Essentials, returning the resulting status.
 */
using System;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Media;

namespace MellaLio.Mobile.Services;

public class PermissionsService : IPermissionsService
{
    public async Task<PermissionStatus> CheckLocationPermission()
    {
	    return await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
    }
    
    public async Task<PermissionStatus> CheckAndRequestLocationPermission()
    {
	    var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

	    if (status == PermissionStatus.Granted)
	    { 
		    return status;
	    }

	    // On iOS a Denied status is returned as is without prompting again; on other platforms a
	    // denied permission is requested once more.
	    if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
	    {
		    return status;
	    }

	    status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

	    return status;
    }
   
    public async Task<PermissionStatus> CheckCameraPermission()
    {
	    var status = await Permissions.CheckStatusAsync<Permissions.Camera>();

	    if (status == PermissionStatus.Granted)
	    {
		    return status;
	    }

	    // Unlike location, the camera is requested whenever it is not granted, on every platform.
	    status = await Permissions.RequestAsync<Permissions.Camera>();
	    return status;
    }
}
