/*
 * Exposes the generated Android resource designer class in this library's namespace.
 */
namespace UXDivers.Mirimex.Maps;

public class Resource : _Microsoft.Android.Resource.Designer.Resource
{
    public Resource()
    {
    }
}
