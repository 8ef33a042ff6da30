using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace MellaLio.Mobile.Helpers;

/// <summary>
/// The device's own IPv4 address on its first active network interface other than loopback;
/// empty when there is none.
/// </summary>
public class IpAddressManager : IIpAddressManager
{
    public string GetIpAddress()
    {
        return NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .SelectMany(n => n.GetIPProperties().UnicastAddresses)
            .Select(a => a.Address)
            .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? string.Empty;
    }
}
