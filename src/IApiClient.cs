using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace ZENNOMEX.ICentral.ApiConsumer.Client
{
    /// <summary>
    /// Client of a target API
    /// </summary>
    public interface IApiClient
    {
        /// <summary>
        /// A convenience method to GET from target API
        /// </summary>
        /// <param name="uri">The API Uri</param>
        /// <returns>HttpResponseMessage</returns>
        Task<HttpResponseMessage> GetAsync(Uri uri);

        /// <summary>
        /// A convenience method to POST to target API
        /// </summary>
        /// <param name="uri">The API Uri</param>
        /// <param name="content">The content to post</param>
        /// <returns>HttpResponseMessage</returns>
        Task<HttpResponseMessage> PostAsync(Uri uri, HttpContent content);

        /// <summary>
        /// A convenience method to PUT to target API
        /// </summary>
        /// <param name="uri">The API Uri</param>
        /// <param name="content">The content to put</param>
        /// <returns>HttpResponseMessage</returns>
        Task<HttpResponseMessage> PutAsync(Uri uri, HttpContent content);

        /// <summary>
        /// A convenience method to DELETE from target API
        /// </summary>
        /// <param name="uri">The API Uri</param>
        /// <returns>HttpResponseMessage</returns>
        Task<HttpResponseMessage> DeleteAsync(Uri uri);
    }
}
