// Replacement for the maker's configuration library: reads the application's appSettings.

using System.Configuration;

namespace ZENNOMEX.ICentral.Configuration.Core
{
    /// <summary>
    /// Reads settings from the application's configuration file (appSettings)
    /// </summary>
    public class SettingsReader : ISettingsReader
    {
        /// <summary>
        /// Reads the appSettings value of a key.
        /// </summary>
        /// <param name="key">The setting's key.</param>
        /// <param name="defaultValue">The value returned when the key is absent.</param>
        /// <returns>The setting's value, or <paramref name="defaultValue"/>.</returns>
        public string ReadStringValue(string key, string defaultValue)
        {
            return ConfigurationManager.AppSettings[key] ?? defaultValue;
        }
    }
}
