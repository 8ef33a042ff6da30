/*
 * Looks up an application resource by key and returns it as T, converting an OnPlatform<T> to its
 * current-platform value, otherwise returning default.
 */
namespace MellaLio.Mobile;

public static class ResourceHelper
{
    public static T FindResource<T>(string resourceKey)
    {
        if (Application.Current?.Resources is not null && Application.Current.Resources.TryGetValue(resourceKey, out object value))
        {
            if (value is T)
            {
                return (T)value;
            }
            else if (value is OnPlatform<T>)
            {
                return ((OnPlatform<T>)value);
            }
        }

        return default;
    }
}
