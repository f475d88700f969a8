using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace ZENNOMEX.ICentral.ApiConsumer.Client
{
    /// <summary>
    /// HTTP client wrapper that API clients configure and send through
    /// </summary>
    public interface IHttpClient : IDisposable
    {
        /// <summary>
        /// Sets the base address that relative URIs resolve against.
        /// </summary>
        /// <param name="uri">The base address.</param>
        void SetBaseAddress(Uri uri);

        /// <summary>
        /// Adds a value to the Accept header.
        /// </summary>
        /// <param name="value">The media type.</param>
        void AddAcceptHeader(MediaTypeWithQualityHeaderValue value);

        /// <summary>
        /// Adds a request header.
        /// </summary>
        /// <param name="name">The header name.</param>
        /// <param name="values">The header values.</param>
        void AddHeader(string name, IEnumerable<string> values);

        /// <summary>
        /// Sets the Authorization header.
        /// </summary>
        /// <param name="value">The authorization value.</param>
        void SetAuthorizationHeader(AuthenticationHeaderValue value);

        /// <summary>
        /// Sends a GET request.
        /// </summary>
        /// <param name="uri">The request URI.</param>
        /// <returns>HttpResponseMessage</returns>
        Task<HttpResponseMessage> GetAsync(Uri uri);

        /// <summary>
        /// Sends a POST request.
        /// </summary>
        /// <param name="uri">The request URI.</param>
        /// <param name="content">The content to post</param>
        /// <returns>HttpResponseMessage</returns>
        Task<HttpResponseMessage> PostAsync(Uri uri, HttpContent content);

        /// <summary>
        /// Sends a PUT request.
        /// </summary>
        /// <param name="uri">The request URI.</param>
        /// <param name="content">The content to put</param>
        /// <returns>HttpResponseMessage</returns>
        Task<HttpResponseMessage> PutAsync(Uri uri, HttpContent content);

        /// <summary>
        /// Sends a DELETE request.
        /// </summary>
        /// <param name="uri">The request URI.</param>
        /// <returns>HttpResponseMessage</returns>
        Task<HttpResponseMessage> DeleteAsync(Uri uri);
    }
}
