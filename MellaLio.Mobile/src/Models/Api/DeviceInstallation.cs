using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// Installation record for push notifications. Each key has a fixed JSON name, so the service sees
/// the same keys whatever naming policy the serializer uses.
/// </summary>
public class DeviceInstallation
{
    /// <summary>
    /// Gets or sets a unique identifier per Device
    /// </summary>
    [JsonPropertyName("installationId")]
    public string InstallationId { get; set; }

    /// <summary>
    /// Gets or sets the device's operating system and version
    /// </summary>
    [JsonPropertyName("platform")]
    public string Platform { get; set; }

    /// <summary>
    /// Gets or sets the device push notification channel
    /// </summary>
    [JsonPropertyName("pushChannel")]
    public string PushChannel { get; set; }

    /// <summary>
    /// Gets or sets a list of tags which correspond with specific topics 
    /// the device has registered against
    /// </summary>
    [JsonPropertyName("tags")]
    public List<string> Tags { get; set; } = new List<string>();
}
