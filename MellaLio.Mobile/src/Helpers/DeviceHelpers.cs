/*
 * Maps platform and idiom to a fixed numeric source id: iOS phone 8, iOS tablet 9, Android phone
 * 10, Android tablet 11.
 */
using Microsoft.Maui.Devices;

namespace MellaLio.Mobile.Helpers;

public class DeviceHelpers
{
    public static int GetSourceId(DevicePlatform platform, DeviceIdiom idiom)
    {
        // iOS 
        if (platform == DevicePlatform.iOS && idiom == DeviceIdiom.Phone)
        {
            return 8;
        }

        if (platform == DevicePlatform.iOS && idiom == DeviceIdiom.Tablet)
        {
            return 9;
        }

        // Android
        if (platform == DevicePlatform.Android && idiom == DeviceIdiom.Phone)
        {
            return 10;
        }

        if (platform == DevicePlatform.Android && idiom == DeviceIdiom.Tablet)
        {
            return 11;
        }

        // Every other pair, such as a desktop idiom or another platform, gets 0.
        return 0;
    }
}
