namespace ZENNOMEX.ICentral.ApiConsumer.Client
{
    /// <summary>
    /// Provides the base address of a service
    /// </summary>
    public interface IBaseAddressProvider
    {
        /// <summary>
        /// Gets base address for target environment
        /// </summary>
        string BaseAddress { get; }
    }
}
