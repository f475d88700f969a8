using ZENNOMEX.ICentral.ApiConsumer.Client.Logging;

using System.Net.Http.Headers;

namespace ZENNOMEX.ICentral.ApiConsumer.Client
{
    /// <summary>
    /// Generic API client that talks with supplied token in Authentication Bearer header
    /// </summary>
    /// <seealso cref="GenericApiClient" />
    /// <remarks>ID4 supported token type is Bearer only</remarks>
    public class AccessTokenApiClient : GenericApiClient
    {
        private static readonly ILog Logger = LogProvider.For<AccessTokenApiClient>();

        private readonly string token;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessTokenApiClient"/> class.
        /// </summary>
        /// <param name="token">The token to add to HTTP Authorization header.</param>
        /// <remarks>This class uses Dorriria API for base uri.</remarks>
        public AccessTokenApiClient(string token)
            : this(token, new DorririaApiAddressProvider())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessTokenApiClient"/> class.
        /// </summary>
        /// <param name="token">The token to add to HTTP Authorization header.</param>
        /// <param name="baseAddressProvider">The base address provider.</param>
        /// <remarks>This class uses passed in base address provider for base uri.</remarks>
        public AccessTokenApiClient(string token, IBaseAddressProvider baseAddressProvider)
            : base (baseAddressProvider)
        {
            // The token is fixed at construction. A refreshed token needs a new client instance.
            this.token = token;
        }

        /// <summary>
        /// Configure the specified <see cref="IHttpClient" />.
        /// </summary>
        /// <param name="client">The client to configure.</param>
        /// <remarks>Respects the configurations set by derived class and overrides.</remarks>
        protected override void ConfigureClient(IHttpClient client)
        {
            // The base configuration runs first so that the base address, accept header and custom
            // headers are in place before the Authorization header is set.
            base.ConfigureClient(client);

            Logger.Info("Setting Authorization header - Bearer");

            // The typed Authorization property is set after the custom headers are added. If a
            // custom "Authorization" header was also added, the two come from separate paths, and
            // this assignment overwrites the property value.
            client.SetAuthorizationHeader(new AuthenticationHeaderValue("Bearer", token));
        }
    }
}
