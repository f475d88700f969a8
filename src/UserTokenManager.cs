using ZENNOMEX.ICentral.ApiConsumer.Client.Logging;

using System.Collections.Generic;
using System.Net.Http;

namespace ZENNOMEX.ICentral.ApiConsumer.Client
{
    /// <summary>
    /// Handles access token acquiring and storing using resource_owner password flow
    /// </summary>
    /// <seealso cref="OAuthTokenManager" />
    public class UserTokenManager : OAuthTokenManager
    {
        /// <summary>
        /// The logger
        /// </summary>
        private static readonly ILog Logger = LogProvider.For<UserTokenManager>();

        /// <summary>
        /// Initializes a new instance of the <see cref="UserTokenManager"/> class.
        /// </summary>
        /// <param name="username">Username.</param>
        /// <param name="password">Password.</param>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="secret">The secret.</param>
        /// <param name="scopes">The scopes/audience.</param>
        /// <param name="addressProvider">The address provider.</param>
        public UserTokenManager(string username, string password, string clientId, string secret, string scopes, IBaseAddressProvider addressProvider = null)
            : base(addressProvider)
        {
            Username = username;
            Password = password;
            ClientId = clientId;
            Secret = secret;
            Scopes = scopes;
        }

        /// <summary>
        /// Gets the username.
        /// </summary>
        /// <value>
        /// The username.
        /// </value>
        public string Username { get; }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password { get; }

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
        /// The secret.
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
            Logger.Info("Filling token fetch request form encoded content.");

            // Uses the resource owner password grant, so both the user's credentials and the
            // client credentials are sent in one form.
            var contentList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("client_id", ClientId),
                new KeyValuePair<string, string>("client_secret", Secret),
                new KeyValuePair<string, string>("grant_type", "password"),
                new KeyValuePair<string, string>("scope", Scopes),
                new KeyValuePair<string, string>("username", Username),
                new KeyValuePair<string, string>("password", Password)
            };

            return new FormUrlEncodedContent(contentList);
        }

        /// <summary>
        /// Fills the content of the refresh token request.
        /// </summary>
        /// <returns>
        /// The filled content
        /// </returns>
        protected override FormUrlEncodedContent FillRefreshTokenContent()
        {
            Logger.Info("Filling token refresh request form encoded content.");

            var contentList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("client_id", ClientId),
                new KeyValuePair<string, string>("client_secret", Secret),
                new KeyValuePair<string, string>("refresh_token", TokenInfo.RefreshToken),
                new KeyValuePair<string, string>("grant_type", "refresh_token"),
            };

            return new FormUrlEncodedContent(contentList);
        }
    }
}
