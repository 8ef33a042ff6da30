using AlohaKit.SettingsDatabase;

namespace MellaLio.Mobile.AuxiliarServices
{
    /// <summary>
    /// This file shows how to use AlohaKit.SettingsDatabase to store global variables for used across 
    /// your application.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// IsLogged and SessionCookies are plain static fields, so they live only in memory and
        /// reset on each app start; only UseSocial goes through GlobalSettings.
        /// </summary>
        public static bool IsLogged = false;
        public static System.Net.CookieContainer SessionCookies = new System.Net.CookieContainer();
        public static bool UseSocial { get => GlobalSettings.Instance.Get<bool>(); set => GlobalSettings.Instance.Add(value); }
    }
}
