// Stand-in for AlohaKit.SettingsDatabase (no registry here serves it): values kept under the
// calling member's name, through MAUI Preferences.
using System.Runtime.CompilerServices;
using Microsoft.Maui.Storage;

namespace AlohaKit.SettingsDatabase
{
    public abstract class PreferenceSettings
    {
        public T Get<T>([CallerMemberName] string key = null) => Preferences.Default.Get(key, default(T), GetType().Name);

        public void Add<T>(T value, [CallerMemberName] string key = null) => Preferences.Default.Set(key, value, GetType().Name);
    }

    public class GlobalSettings : PreferenceSettings
    {
        public static GlobalSettings Instance { get; } = new();
    }

    public class UserPersistentSettings : PreferenceSettings
    {
        public static UserPersistentSettings Instance { get; } = new();
    }
}
