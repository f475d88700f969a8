using System;
using System.Diagnostics.CodeAnalysis;
using ZENNOMEX.ICentral.Configuration.Core;

namespace ZENNOMEX.ICentral.ApiConsumer.Client
{
    /// <summary>
    /// Provides base API address configuration
    /// </summary>
    public abstract class AddressProvider : IBaseAddressProvider
    {
        /// <summary>
        /// Initializes when derived classes request it.
        /// </summary>
        /// <param name="settingsReader">Optional setting reader</param>
        protected AddressProvider(ISettingsReader settingsReader)
        {
            SettingsReader = settingsReader;
        }

        /// <summary>
        /// Gets URL for local environment
        /// </summary>
        protected abstract string LocalAddress { get; }

        /// <summary>
        /// Gets URL for test environment
        /// </summary>
        protected abstract string TestAddress { get; }

        /// <summary>
        /// Gets URL for vnext environment
        /// </summary>
        protected abstract string VNextAddress { get; }

        /// <summary>
        /// Gets URL for dev environment
        /// </summary>
        protected abstract string DevAddress { get; }

        /// <summary>
        /// Gets URL for production environment
        /// </summary>
        protected abstract string ProductionAddress { get; }

        /// <summary>
        /// Gets base address for target environment
        /// </summary>
        public virtual string BaseAddress
        {
            get
            {
                // An override only applies when the subclass defines a key and the configured
                // value is not blank; a blank override falls through to environment selection.
                if (!string.IsNullOrWhiteSpace(OverrideKey))
                {
                    // The settings reader is dereferenced here without a null check, so a provider
                    // built with a null reader throws on first read of BaseAddress whenever an
                    // override key is set.
                    var overriddenAddress = SettingsReader.ReadStringValue(OverrideKey, "");

                    if (!string.IsNullOrWhiteSpace(overriddenAddress))
                    {
                        return overriddenAddress;
                    }
                }

                // The environment setting is shared by every provider, so one value switches all
                // services together unless a per-service override is set.
                var environment = SettingsReader.ReadStringValue("com.dorriria.environment", "");

                // No configured environment means production. This is the default for any host
                // that sets nothing.
                if (string.IsNullOrWhiteSpace(environment))
                {
                    return ProductionAddress;
                }

                // Matching ignores case and surrounding whitespace, so " Dev " and "DEV" both
                // select the dev address.
                switch (environment.ToLower().Trim())
                {
                    case "dev":
                        return DevAddress;

                    // "uat" and "test" are aliases for the same address.
                    case "uat":
                    case "test":
                        return TestAddress;

                    case "local":
                        return LocalAddress;

                    case "vnext":
                        return VNextAddress;
                }

                // Any unrecognised environment name silently resolves to production rather than
                // failing.
                return ProductionAddress;
            }
        }

        /// <summary>
        /// Gets the override key for address provider
        /// </summary>
        protected virtual string OverrideKey => string.Empty;

        /// <summary>
        /// The address is re-read on every access to BaseAddress, so a settings change takes effect
        /// on the next request without rebuilding the provider.
        /// </summary>
        private ISettingsReader SettingsReader { get; }
    }

    /// <summary>
    /// Identity service API address provider
    /// </summary>
    public class IdentityAddressProvider : AddressProvider, ITokenUriProvider
    {
        /// <summary>
        /// Creates an IdentityAddressProvider with default settings reader
        /// </summary>
        public IdentityAddressProvider()
            : this(new SettingsReader())
        {
        }

        /// <summary>
        /// Creates an IdentityAddressProvider with a specified settings reader
        /// </summary>
        /// <param name="settingsReader">A specified settings reader. Can be mock reader when testing.</param>
        public IdentityAddressProvider(ISettingsReader settingsReader)
            : base(settingsReader)
        {
            // Raises the process-wide protocol setting when its enum value is below Tls12. This
            // affects every connection in the process, not only identity calls. Because the check
            // compares numeric flag values, a combined setting whose value already exceeds Tls12
            // is left unchanged.
            if (System.Net.ServicePointManager.SecurityProtocol < System.Net.SecurityProtocolType.Tls12)
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            }
        }

        /// <summary>
        /// The route suffix for request access token for this API.
        /// </summary>
        public string TokenSuffix => "/connect/token";

        /// <summary>
        /// Gets URL for local environment
        /// </summary>
        protected override string LocalAddress => "https://localhost:44342";

        /// <summary>
        /// Gets URL for test environment
        /// </summary>
        protected override string TestAddress => "https://identity.testdorriria.com";

        /// <summary>
        /// Gets URL for vnext environment
        /// </summary>
        protected override string VNextAddress => "https://identity.vnextdorriria.com";

        /// <summary>
        /// Gets URL for dev environment
        /// </summary>
        protected override string DevAddress => "https://identity.devdorriria.com";

        /// <summary>
        /// Gets URL for production environment
        /// </summary>
        protected override string ProductionAddress => "https://identity.dorriria.com";

        /// <summary>
        /// Gets the override key for address provider
        /// </summary>
        protected override string OverrideKey => "com.dorriria.identity.override";
    }

    /// <summary>
    /// Api Address provider
    /// </summary>
    public class DorririaApiAddressProvider : AddressProvider
    {
        /// <summary>
        /// Creates an DorririaApiAddressProvider with default settings reader
        /// </summary>
        public DorririaApiAddressProvider()
            : base(new SettingsReader())
        {
        }

        /// <summary>
        /// Creates an DorririaApiAddressProvider with a specified settings reader
        /// </summary>
        /// <param name="settingsReader">A specified settings reader. Can be mock reader when testing.</param>
        public DorririaApiAddressProvider(ISettingsReader settingsReader)
            : base(settingsReader)
        {
        }

        /// <summary>
        /// Gets URL for local environment
        /// </summary>
        protected override string LocalAddress => "http://localhost:63910";

        /// <summary>
        /// Gets URL for test environment
        /// </summary>
        protected override string TestAddress => "https://api.testdorriria.com";

        /// <summary>
        /// Gets URL for vnext environment
        /// </summary>
        protected override string VNextAddress => "https://api.vnextdorriria.com";

        /// <summary>
        /// Gets URL for dev environment
        /// </summary>
        protected override string DevAddress => "https://api.devdorriria.com";

        /// <summary>
        /// Gets URL for production environment
        /// </summary>
        protected override string ProductionAddress => "https://api.dorriria.com";

        /// <summary>
        /// Gets the override key for address provider
        /// </summary>
        protected override string OverrideKey => "com.dorriria.api.override";
    }

    /// <summary>
    /// Community Tech Exchange address provider
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TechExchangeAddressProvider : AddressProvider
    {
        /// <summary>
        /// Creates an TechExchangeAddressProvider with default settings reader
        /// </summary>
        public TechExchangeAddressProvider()
            : base(new SettingsReader())
        {
        }

        /// <summary>
        /// Creates an TechExchangeAddressProvider with a specified settings reader
        /// </summary>
        /// <param name="settingsReader">A specified settings reader. Can be mock reader when testing.</param>
        public TechExchangeAddressProvider(ISettingsReader settingsReader)
            : base(settingsReader)
        {
        }

        /// <summary>
        /// Gets URL for local environment
        /// </summary>
        protected override string LocalAddress => "http://localhost:24121";

        /// <summary>
        /// Gets URL for test environment
        /// </summary>
        protected override string TestAddress => "http://community.testdorriria.com";

        /// <summary>
        /// Gets URL for vnext environment
        /// </summary>
        protected override string VNextAddress => "https://community.vnextdorriria.com";

        /// <summary>
        /// Gets URL for dev environment
        /// </summary>
        protected override string DevAddress => "https://community.devdorriria.com";

        /// <summary>
        /// Gets URL for production environment
        /// </summary>
        protected override string ProductionAddress => "https://community.dorriria.com";

        /// <summary>
        /// Gets the override key for address provider
        /// </summary>
        protected override string OverrideKey => "com.dorriria.techexchange.override";
    }

    /// <summary>
    /// Address Provider for Users API service.
    /// </summary>
    public class UsersAddressProvider : AddressProvider, ITokenUriProvider
    {
        /// <summary>
        /// Creates an UsersAddressProvider with default settings reader
        /// </summary>
        public UsersAddressProvider()
            : base(new SettingsReader())
        {
        }

        /// <summary>
        /// Creates an UsersAddressProvider with a specified settings reader
        /// </summary>
        /// <param name="reader">A specified settings reader. Can be mock reader when testing.</param>
        public UsersAddressProvider(ISettingsReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// The route suffix for request access token for this API.
        /// </summary>
        public string TokenSuffix => "/identity/connect/token";

        /// <summary>
        /// Gets URL for local environment
        /// </summary>
        protected override string LocalAddress => "http://localhost:62247";

        /// <summary>
        /// Gets URL for test environment
        /// </summary>
        protected override string TestAddress => "https://users.testdorriria.com";

        /// <summary>
        /// Gets URL for vnext environment
        /// </summary>
        protected override string VNextAddress => "https://users.vnextdorriria.com";

        /// <summary>
        /// Gets URL for dev environment
        /// </summary>
        protected override string DevAddress => "https://users.devdorriria.com";

        /// <summary>
        /// Gets URL for production environment
        /// </summary>
        protected override string ProductionAddress => "https://users.dorriria.com";

        /// <summary>
        /// Gets the override key for address provider
        /// </summary>
        protected override string OverrideKey => "com.dorriria.users.override";
    }
}
