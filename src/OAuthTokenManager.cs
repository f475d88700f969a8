using System.Net.Http;
using System.Threading.Tasks;
using System;

using ZENNOMEX.ICentral.ApiConsumer.Client.Logging;

using Newtonsoft.Json;

namespace ZENNOMEX.ICentral.ApiConsumer.Client
{
    /// <summary>
    /// Handles acquiring and storing access token
    /// </summary>
    public abstract class OAuthTokenManager
    {
        /// <summary>
        /// The logger
        /// </summary>
        private static readonly ILog Logger = LogProvider.For<OAuthTokenManager>();

        private readonly IBaseAddressProvider addressProvider;
        private TokenInfo tokenInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="OAuthTokenManager"/> class.
        /// </summary>
        /// <param name="addressProvider">The address provider.</param>
        protected OAuthTokenManager(IBaseAddressProvider addressProvider = null)
            : this(null, addressProvider)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OAuthTokenManager"/> class.
        /// </summary>
        /// <param name="tokenInfo">The token information.</param>
        /// <param name="addressProvider">The base address provider.</param>
        protected OAuthTokenManager(TokenInfo tokenInfo, IBaseAddressProvider addressProvider = null)
        {
            this.tokenInfo = tokenInfo;
            // Defaults to the identity service, whose TokenSuffix is "/connect/token".
            this.addressProvider = addressProvider ?? new IdentityAddressProvider();
        }

        /// <summary>
        /// Fills the content of the fetch token request.
        /// </summary>
        /// <returns>Http content</returns>
        protected abstract FormUrlEncodedContent FillFetchTokenContent();

        /// <summary>
        /// Fills the content of the refresh token request.
        /// </summary>
        /// <returns>Http content</returns>
        protected abstract FormUrlEncodedContent FillRefreshTokenContent();

        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <value>
        /// The access token.
        /// </value>
        public string AccessToken => tokenInfo?.Token;

        /// <summary>
        /// Gets a value indicating whether this instance has a token.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has token; otherwise, <c>false</c>.
        /// </value>
        public bool HasToken
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(tokenInfo?.Token))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is token expired or no token
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is expired or no token; otherwise, <c>false</c>.
        /// </value>
        public bool IsExpired
        {
            get
            {
                if (tokenInfo == null)
                {
                    return true;
                }

                // Uses local time both when the token is stored and when it is checked. Example:
                // RequestedOn 10:00:00 with ExpiresIn 3600 counts as expired after 11:00:00. There
                // is no safety margin, so a token can expire in flight.
                return tokenInfo.RequestedOn.AddSeconds(tokenInfo.ExpiresIn) < DateTime.Now;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the token can be refreshed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can refresh; otherwise, <c>false</c>.
        /// </value>
        public bool CanRefresh => !string.IsNullOrWhiteSpace(tokenInfo?.RefreshToken);

        /// <summary>
        /// Gets the token information.
        /// </summary>
        /// <value>
        /// The token information.
        /// </value>
        public TokenInfo TokenInfo => tokenInfo;

        /// <summary>
        /// Gets an access token (and refresh token if possible)
        /// </summary>
        /// <remarks>
        /// Access token is stored in memory.
        /// If refresh token exists, it will also be request.
        /// <para>
        ///   Stores the received token and its related information.
        /// </para>
        /// </remarks>
        public async Task GetToken()
        {
            using var content = FillFetchTokenContent();

            Logger.Trace("Preparing to fetch access token");

            await GetToken(content);
        }

        /// <summary>
        /// Refresh a given token.
        /// </summary>
        /// <remarks>
        /// Access token is stored in memory.
        /// <para>
        ///   Stores the received token and its related information.
        /// </para>
        /// </remarks>
        public async Task RefreshToken()
        {
            // A silent no-op when there is no refresh token. The caller has to check HasToken or
            // IsExpired afterwards to see whether anything changed.
            if (!CanRefresh)
            {
                Logger.Trace("RefreshToken called on a token that can not be refreshed");
                return;
            }

            using var content = FillRefreshTokenContent();

            Logger.Trace("Preparing to refresh access token");

            await GetToken(content);
        }

        /// <summary>
        /// Clears the token.
        /// </summary>
        public virtual Task ClearToken()
        {
            tokenInfo = null;
            return Task.FromResult(0);
        }

        /// <summary>
        /// Gets the URI based on the address provider for requesting tokens.
        /// </summary>
        /// <returns>An URI for token</returns>
        protected virtual Uri GetTokenURI()
        {
            var tokenUriProvider = addressProvider as ITokenUriProvider;

            // Providers that do not declare a suffix get "/identity/connect/token". It is resolved
            // relative to the provider's base address.
            return tokenUriProvider != null ? new Uri(tokenUriProvider.TokenSuffix, UriKind.Relative) : new Uri("/identity/connect/token", UriKind.Relative);
        }

        /// <summary>
        /// Gets a token
        /// </summary>
        /// <param name="content">The content.</param>
        /// <returns>A task that completes when the token has been requested</returns>
        private async Task GetToken(FormUrlEncodedContent content)
        {
            try
            {
                Logger.Trace("Creating token client");

                // Uses a plain client with no auth header. Credentials travel only in the form
                // body.
                var client = new GenericApiClient(addressProvider);

                Logger.Trace("Getting token client uri");

                var tokenUri = GetTokenURI();

                Logger.Trace("Token client uri is " + tokenUri);

                using var response = await client.PostAsync(tokenUri, content);

                // On failure the previous token is kept, and nothing is thrown or returned to
                // signal it.
                if (!response.IsSuccessStatusCode)
                {
                    Logger.Error("Access token request failure.");
                    return;
                }

                Logger.Trace("Reading access token response.");

                var token = JsonConvert.DeserializeObject<TokenInfo>(await response.Content.ReadAsStringAsync());

                // A success response without an access token leaves the old token in place.
                if (string.IsNullOrWhiteSpace(token?.Token))
                {
                    Logger.Error("Could not read access token");
                    return;
                }

                token.RequestedOn = DateTime.Now;

                Logger.Trace("Access token acquired");

                tokenInfo = token;
            }
            catch (Exception e)
            {
                // Every exception, including network faults, is logged and swallowed. Callers see
                // only an unchanged token.
                Logger.ErrorException("Error occurred while getting token", e);
            }
        }
    }
}
