using System;
using System.Net.Http.Headers;
using System.Text;

namespace ZENNOMEX.ICentral.ApiConsumer.Client
{
    /// <summary>
    /// Generic API client that uses basic authentication to talk to the endpoint
    /// </summary>
    /// <seealso cref="GenericApiClient" />
    public class BasicAuthApiClient : GenericApiClient
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BasicAuthApiClient"/> class.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="baseAddressProvider">The base address provider.</param>
        /// <remarks>BasicAuthApiClient adds an Authorization header that contains Basic authentication information.</remarks>
        public BasicAuthApiClient(string username, string password, IBaseAddressProvider baseAddressProvider)
            : base (baseAddressProvider)
        {
            // The username and password are joined with a colon, so a colon inside the username
            // cannot be told apart from the separator on the server side.
            var credentials = username + ":" + password;
            // Example: "ann:pw" becomes UTF-8 bytes and then Base64 "YW5uOnB3".
            var encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));

            // This is stored as a custom header, so ClearCustomHeaders also removes the
            // credentials, and a later AddCustomHeader("Authorization", ...) replaces them.
            AddCustomHeader("Authorization", "Basic " + encoded);
        }
    }
}
