using AlohaKit.SettingsDatabase;

namespace MellaLio.Mobile.AuxiliarServices
{
    /// <summary>
    /// This file shows how to use AlohaKit.SettingsDatabase to store users variables.
    /// User Settings will be deleted if user logs out.
    /// </summary>
    public class UserSettings
    {
        /// <summary>
        /// Stored in UserPersistentSettings, so this flag persists unlike Settings.IsLogged; the
        /// two are separate values and must be kept in step.
        /// </summary>
        public static bool IsLogged { get => UserPersistentSettings.Instance.Get<bool>(); set => UserPersistentSettings.Instance.Add(value); }
    }
}
