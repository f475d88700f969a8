using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;

using ZENNOMEX.ICentral.ApiConsumer.Client.Logging;

namespace ZENNOMEX.ICentral.ApiConsumer.Client
{
    /// <summary>
    /// Generic implementation of API client
    /// </summary>
    public class GenericApiClient : IApiClient
    {
        private static readonly ILog Logger = LogProvider.For<GenericApiClient>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericApiClient"/> class.
        /// </summary>
        public GenericApiClient()
            : this(new DorririaApiAddressProvider())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericApiClient"/> class.
        /// </summary>
        /// <param name="baseAddressProvider">Base address provider</param>
        public GenericApiClient(IBaseAddressProvider baseAddressProvider)
        {
            BaseAddressProvider = baseAddressProvider;
            // Each header name keeps one value. The dictionary defines names case-sensitively, so
            // "accept" and "Accept" are kept as separate entries.
            CustomHeaders = new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets or sets the base address provider.
        /// </summary>
        public IBaseAddressProvider BaseAddressProvider { get; set; }

        /// <summary>
        /// HTTP client wrapper
        /// </summary>
        internal IHttpClient HttpClient { get; set; }

        private IDictionary<string, string> CustomHeaders { get; }

        /// <summary>
        /// A convenience method to GET from target API
        /// </summary>
        /// <param name="uri">The API Uri</param>
        /// <returns>HttpResponseMessage</returns>
        public async Task<HttpResponseMessage> GetAsync(Uri uri)
        {
            // A new wrapper is created and configured for every call and disposed after the
            // response arrives. The response is still returned to the caller, who owns it.
            using (var client = CreateConfiguredClient())
            {
                Logger.Trace($"Sending GET message to {uri}");

                return await client.GetAsync(uri);
            }
        }

        /// <summary>
        /// A convenience method to POST to target API
        /// </summary>
        /// <param name="uri">The API Uri</param>
        /// <param name="content">The content to post</param>
        /// <returns>HttpResonseMessage</returns>
        public async Task<HttpResponseMessage> PostAsync(Uri uri, HttpContent content)
        {
            using (var client = CreateConfiguredClient())
            {
                Logger.Trace($"Sending POST message to {uri}");

                return await client.PostAsync(uri, content);
            }
        }

        /// <summary>
        /// A convenience method to PUT to target API
        /// </summary>
        /// <param name="uri">The API Uri</param>
        /// <param name="content">The content to post</param>
        /// <returns>HttpResonseMessage</returns>
        public async Task<HttpResponseMessage> PutAsync(Uri uri, HttpContent content)
        {
            using (var client = CreateConfiguredClient())
            {
                Logger.Trace($"Sending PUT message to {uri}");

                return await client.PutAsync(uri, content);
            }
        }

        /// <summary>
        /// A convenience method to DELETE from target API
        /// </summary>
        /// <param name="uri">The API Uri</param>
        /// <returns>HttpResponseMessage</returns>
        public async Task<HttpResponseMessage> DeleteAsync(Uri uri)
        {
            using (var client = CreateConfiguredClient())
            {
                Logger.Trace($"Sending DELETE message to {uri}");

                return await client.DeleteAsync(uri);
            }
        }

        /// <summary>
        /// Adds the custom header.
        /// </summary>
        /// <param name="headerName">Name of the header.</param>
        /// <param name="headerValue">The header value.</param>
        public void AddCustomHeader(string headerName, string headerValue)
        {
            // Adding an existing name replaces its value instead of throwing, so the last call
            // wins.
            if (CustomHeaders.ContainsKey(headerName))
            {
                Logger.Trace("Removing existing header - " + headerName);
                CustomHeaders.Remove(headerName);
            }

            Logger.Trace($"Adding header {headerName} to custom header collection.");
            CustomHeaders.Add(headerName, headerValue);
        }

        /// <summary>
        /// Removes all the custom headers from the underlying HttpClient
        /// </summary>
        public void ClearCustomHeaders()
        {
            Logger.Trace("Clearing custom headers");
            CustomHeaders.Clear();
        }

        /// <summary>
        /// Configures the HttpClient with values such as base address
        /// </summary>
        /// <param name="client">The HttpClient wrapper</param>
        protected virtual void ConfigureClient(IHttpClient client)
        {
            Logger.Trace("Sending messages to " + BaseAddressProvider.BaseAddress);
            
            // Built on every request from the provider's current address. A malformed or relative
            // address throws UriFormatException here, before anything is sent.
            client.SetBaseAddress(new Uri(BaseAddressProvider.BaseAddress));

            // A custom Accept header, if present, is used instead of the JSON default. The key
            // check is case-sensitive, so "accept" would still get the JSON default added.
            if (!CustomHeaders.ContainsKey("Accept"))
            {
                Logger.Trace("Setting accept header as application/json");

                client.AddAcceptHeader(new MediaTypeWithQualityHeaderValue("application/json"));
            }

            Logger.Trace("Adding custom headers");

            foreach (var header in CustomHeaders.Keys)
            {
                Logger.Trace($"Adding header {header} to HttpClient");

                // Goes through validated DefaultRequestHeaders.Add. Content headers such as
                // Content-Type throw InvalidOperationException here.
                client.AddHeader(header, new[] { CustomHeaders[header] });
            }
        }

        /// <summary>
        /// Creates an HttpClient wrapper configured with the required properties
        /// </summary>
        /// <returns>The configured HttpClient wrapper</returns>
        protected virtual IHttpClient CreateConfiguredClient()
        {
            // When HttpClient is assigned, the same instance is configured again on each call and
            // disposed by the using block. Later calls would then hit a disposed client, and its
            // headers accumulate across calls.
            IHttpClient client = HttpClient ?? new HttpClientWrapper();
            ConfigureClient(client);
            return client;
        }
    }


    [ExcludeFromCodeCoverage]
    internal class HttpClientWrapper : IHttpClient, IDisposable
    {
        private HttpClient client;

        public HttpClientWrapper()
        {
            client = new HttpClient();
        }
        public void SetBaseAddress(Uri uri)
        {
            client.BaseAddress = uri;
        }

        public void AddAcceptHeader(MediaTypeWithQualityHeaderValue value)
        {
            client.DefaultRequestHeaders.Accept.Add(value);
        }

        public void ReplaceAcceptHeadersWith(MediaTypeWithQualityHeaderValue value)
        {
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(value);
        }

        public void AddHeader(string name, IEnumerable<string> values)
        {
            client.DefaultRequestHeaders.Add(name, values);
        }

        public void SetAuthorizationHeader(AuthenticationHeaderValue value)
        {
            client.DefaultRequestHeaders.Authorization = value;
        }

        public Task<HttpResponseMessage> GetAsync(Uri uri)
        {
            return client.GetAsync(uri);
        }

        public Task<HttpResponseMessage> PostAsync(Uri uri, HttpContent content)
        {
            return client.PostAsync(uri, content);
        }

        public Task<HttpResponseMessage> PutAsync(Uri uri, HttpContent content)
        {
            return client.PutAsync(uri, content);
        }

        public Task<HttpResponseMessage> DeleteAsync(Uri uri)
        {
            return client.DeleteAsync(uri);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                client.Dispose();
                // Nulling the field makes any later call fail with NullReferenceException rather
                // than ObjectDisposedException.
                client = null;
            }
        }
    }
}
