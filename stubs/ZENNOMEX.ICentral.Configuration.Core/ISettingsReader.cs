// Replacement for the maker's configuration library: only the member the client library calls.

namespace ZENNOMEX.ICentral.Configuration.Core
{
    /// <summary>
    /// Reads application settings
    /// </summary>
    public interface ISettingsReader
    {
        /// <summary>
        /// Reads the string value of a setting.
        /// </summary>
        /// <param name="key">The setting's key.</param>
        /// <param name="defaultValue">The value returned when the key is absent.</param>
        /// <returns>The setting's value, or <paramref name="defaultValue"/>.</returns>
        string ReadStringValue(string key, string defaultValue);
    }
}
