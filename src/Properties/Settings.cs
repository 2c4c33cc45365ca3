/*
 * Holds the user-scoped language setting, "2" by default, behind one synchronized shared instance;
 * wAnaSayfa reads it with int.Parse at startup.
 */
using System.Configuration;

namespace BRIRAVAN.Properties
{
    /// <summary>
    /// Kullanıcı ayarları. Dil: "1" Türkçe, "2" İngilizce.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        #region Ozellikler
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("2")]
        public string Dil
        {
            get { return (string)this["Dil"]; }
            set { this["Dil"] = value; }
        }
        #endregion
    }
}
