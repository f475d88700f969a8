using ZENNOMEX.ICentral.ApiConsumer.Client.Logging;

using System.Collections.Generic;
using System.Net.Http;

namespace ZENNOMEX.ICentral.ApiConsumer.Client
{
    /// <summary>
    /// Handles access token acquiring and storing using client_credentials flow
    /// </summary>
    /// <seealso cref="OAuthTokenManager" />
    public class ClientCredentialTokenManager : OAuthTokenManager, ICredentialStorage
    {
        private static readonly ILog Logger = LogProvider.For<ClientCredentialTokenManager>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientCredentialTokenManager"/> class.
        /// </summary>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="secret">The secret (aka password).</param>
        /// <param name="scopes">The scopes.</param>
        /// <param name="addressProvider">Optional address provider when it's a non standard endpoint</param>
        public ClientCredentialTokenManager(string clientId, string secret, string scopes, IBaseAddressProvider addressProvider = null)
            : base(addressProvider)
        {
            ClientId = clientId;
            Secret = secret;
            Scopes = scopes;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientCredentialTokenManager"/> class.
        /// </summary>
        /// <param name="tokenInfo">The token information.</param>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="secret">The secret.</param>
        /// <param name="scopes">The scopes.</param>
        /// <param name="addressProvider">Optional address provider when it's a non standard endpoint</param>
        public ClientCredentialTokenManager(TokenInfo tokenInfo, string clientId, string secret, string scopes, IBaseAddressProvider addressProvider = null)
            : base(tokenInfo, addressProvider)
        {
            ClientId = clientId;
            Secret = secret;
            Scopes = scopes;
        }

        /// <summary>
        /// Gets the client identifier.
        /// </summary>
        /// <value>
        /// The client identifier.
        /// </value>
        public string ClientId { get; }

        /// <summary>
        /// Gets the secret.
        /// </summary>
        /// <value>
        /// The secret (aka password).
        /// </value>
        public string Secret { get; }

        /// <summary>
        /// Gets the scopes.
        /// </summary>
        /// <value>
        /// The scopes.
        /// </value>
        public string Scopes { get; }

        /// <summary>
        /// Fills the content of the fetch token request.
        /// </summary>
        /// <returns>
        /// The filled content
        /// </returns>
        protected override FormUrlEncodedContent FillFetchTokenContent()
        {
            Logger.Info("Filling token request form encoded content.");

            // The form uses the client_credentials grant and sends the client id and secret in the
            // body, not a Basic header.
            var contentList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("client_id", ClientId),
                new KeyValuePair<string, string>("client_secret", Secret),
                new KeyValuePair<string, string>("grant_type", "client_credentials"),
                new KeyValuePair<string, string>("scope", Scopes)
            };
            return new FormUrlEncodedContent(contentList);
        }

        /// <summary>
        /// Fills the content of the refresh token request.
        /// </summary>
        /// <returns>
        /// null, client_credentials flow does not support refresh
        /// </returns>
        protected override FormUrlEncodedContent FillRefreshTokenContent()
        {
            // Returning null is never sent, because this flow never receives a refresh token, so
            // CanRefresh stays false and RefreshToken returns first.
            return null;
        }
    }
}
