namespace ZENNOMEX.ICentral.ApiConsumer.Client
{
    /// <summary>
    /// Stores client credentials
    /// </summary>
    public interface ICredentialStorage
    {
        /// <summary>
        /// Gets the client identifier.
        /// </summary>
        string ClientId { get; }

        /// <summary>
        /// Gets the secret.
        /// </summary>
        string Secret { get; }
    }
}
