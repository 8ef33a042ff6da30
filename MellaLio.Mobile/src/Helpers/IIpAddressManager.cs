/*
 * Declares a single member returning an IP address as a string.
 */
namespace MellaLio.Mobile.Helpers;

public interface IIpAddressManager
{
    string GetIpAddress();
}
