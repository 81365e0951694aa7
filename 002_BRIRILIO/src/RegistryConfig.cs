/*
 * Keeps user settings as one JSON string under the Config value of a current-user registry key.
 * The instance loads lazily on first access to Current, and a default instance is used if the
 * value is missing, unreadable or deserializes to null. Save writes the whole current instance
 * back, so changes to Current's properties persist only after Save is called.
 */
using BRIRILIO.Model.Controller.Fan;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;

namespace BRIRILIO
{
    public class RegistryConfig
    {
        /// <summary>
        /// CreateSubKey opens the key or creates it, so reads and writes never see a missing key;
        /// each access opens a new handle, which its user disposes.
        /// </summary>
        private static RegistryKey SoftwareKey => Registry.CurrentUser.CreateSubKey("SOFTWARE\\BRIRILIOLink", true);
        /// <summary>
        /// Any exception while reading or parsing is swallowed, so a bad stored config never stops
        /// startup.
        /// </summary>
        private static readonly Lazy<RegistryConfig> LazyConfig = new(() =>
        {
            try
            {
                using var softwareKey = SoftwareKey;
                if (softwareKey.GetValue("Config", null) is string Json)
                {
                    var Instance = JsonConvert.DeserializeObject<RegistryConfig>(Json);
                    if (Instance != null)
                    {
                        return Instance;
                    }
                }
            }
            catch
            {

            }
            return new RegistryConfig();
        });

        public static RegistryConfig Current => LazyConfig.Value;

        public static void Save()
        {
            // Reading Current forces the lazy load first, so calling Save before any read stores
            // the loaded or default settings.
            string Json = JsonConvert.SerializeObject(Current);
            using var softwareKey = SoftwareKey;
            softwareKey.SetValue("Config", Json);
        }

        public string? Language { get; set; }
        public bool IsDark { get; set; }
        public FanCurveConfigModel? CurveData1 { get; set; }
        public FanCurveConfigModel? CurveData2 { get; set; }
        public FanCurveConfigModel? CurveData3 { get; set; }
        public FanCurveConfigModel? CurveData4 { get; set; }
    }
}
