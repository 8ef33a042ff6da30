namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// Pairs the device platform with its push handle.
/// </summary>
public class DeviceRegistration
{
    /// <summary>
    /// Device Platform type
    /// </summary>
    public string Platform { get; set; }

    /// <summary>
    /// Device Push Notification Handle
    /// </summary>
    public string Handle { get; set; }
}
