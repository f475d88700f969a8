namespace ZENNOMEX.ICentral.ApiConsumer.Client
{
    /// <summary>
    /// Provides the route for requesting access tokens from a service
    /// </summary>
    public interface ITokenUriProvider
    {
        /// <summary>
        /// The route suffix for request access token for this API.
        /// </summary>
        string TokenSuffix { get; }
    }
}
