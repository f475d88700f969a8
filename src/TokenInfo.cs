using System;

using Newtonsoft.Json;

namespace ZENNOMEX.ICentral.ApiConsumer.Client
{
    /// <summary>
    /// The identity service's answer to a token request
    /// </summary>
    public class TokenInfo
    {
        /// <summary>
        /// Gets or sets the access token.
        /// </summary>
        [JsonProperty("access_token")]
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets the refresh token.
        /// </summary>
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// Gets or sets the lifetime of the access token, in seconds.
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        /// <summary>
        /// Gets or sets when the token was requested.
        /// </summary>
        public DateTime RequestedOn { get; set; }
    }
}
