/*
 * Holds process-wide settings in static properties, backed by the appSettings section of the
 * executable's config file. LoadSettings reads the API address and the restore flag. Each loader
 * writes a default back to the file when its key is absent, so the first run creates both entries.
 * Every write goes through SaveCustomSettings. It opens the exe config, adds or overwrites one
 * key, saves only the modified parts, and refreshes the cached section so later reads see the new
 * value.
 */
using System.Configuration;

namespace Pill.POS.Sync
{
    public static class AppSettings
    {
        /// <summary>
        /// Both loaders may write to the config file, so this can change it on disk as well as fill
        /// the static properties.
        /// </summary>
        public static void LoadSettings()
        {
            LoadAPIAddress();
            LoadRestoreMode();
        }

        /// <summary>
        /// Nothing in this class assigns this property; SaveServerHardwareId writes the value only
        /// to the config file.
        /// </summary>
        public static string HardwareID { get; set; }

        public static string APIClientAddress { get; set; }
        public static bool RestoreMode { get; set; }

        public static void SaveCustomSettings(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            SetSetting(config, key, value);

            // Save the configuration file.
            config.Save(ConfigurationSaveMode.Modified);

            // Force a reload of a changed section.
            ConfigurationManager.RefreshSection("appSettings");
        }

        private static void SetSetting(Configuration config, string key, string value)
        {
            // The indexer yields null for a missing key, which picks Add; an existing key is
            // overwritten in place instead.
            if (config.AppSettings.Settings[key] == null)
            {
                config.AppSettings.Settings.Add(key, value);

            }
            else
            {
                config.AppSettings.Settings[key].Value = value;

            }
        }

        public static void SaveServerHardwareId(string value)
        {
            SaveCustomSettings("HardwareID", value);
        }

        public static bool LoadRestoreMode()
        {
            // Refreshing first makes a value saved earlier in this run get read from disk rather
            // than from the startup cache.
            ConfigurationManager.RefreshSection("appSettings");

            if (ConfigurationManager.AppSettings["RestoreMode"] != null)
            {
                // Text that does not parse, such as "yes", leaves RestoreMode at its previous
                // in-memory value (false at startup) and leaves the file untouched.
                if (bool.TryParse(ConfigurationManager.AppSettings["RestoreMode"],out bool result))
                {
                    AppSettings.RestoreMode = result;
                }
                return AppSettings.RestoreMode;
            }
            else
            {

                // A missing key is written as "false", so the entry exists from the next run on.
                SaveCustomSettings("RestoreMode", "false");
                AppSettings.RestoreMode = false;
                return false;
            }
        }

        public static string LoadAPIAddress()
        {
            ConfigurationManager.RefreshSection("appSettings");

            if (ConfigurationManager.AppSettings["APIAddress"] != null)
            {
                AppSettings.APIClientAddress = ConfigurationManager.AppSettings["APIAddress"];
                return AppSettings.APIClientAddress;
            }
            else
            {
                // With no configured address, this fallback is both used and saved as the
                // APIAddress entry.
                AppSettings.APIClientAddress = "http://203.0.113.10:8071";
                SaveCustomSettings("APIAddress", AppSettings.APIClientAddress);
                return AppSettings.APIClientAddress;
            }
        }

        public static void SaveRestoreMode(bool restoreMode)
        {
            // A bool formats as "True" or "False", which bool.TryParse in LoadRestoreMode accepts
            // regardless of case.
            SaveCustomSettings("RestoreMode", string.Format("{0}", restoreMode));
        }
    }
}
