/*
 * Checks how the address providers choose their base address from settings. The environment key
 * selects one of several fixed addresses, and each provider's own override key replaces that
 * choice unless the override is blank. Each case builds a TestSettings dictionary and reads
 * BaseAddress once, so these tests need no server.
 */
using Xunit;

namespace ZENNOMEX.ICentral.ApiConsumer.Client.Tests
{
    public class AddressProviderTests
    {
        /// <summary>
        /// The last three cases assert that an empty or unrecognised environment gets the same
        /// default address. They also assert that surrounding spaces and letter case are ignored,
        /// so " VNext " matches vnext.
        /// </summary>
        [Theory]
        [InlineData("dev", "https://api.devdorriria.com")]
        [InlineData("uat", "https://api.testdorriria.com")]
        [InlineData("test", "https://api.testdorriria.com")]
        [InlineData("local", "http://localhost:63910")]
        [InlineData("vnext", "https://api.vnextdorriria.com")]
        [InlineData("", "https://api.dorriria.com")]
        [InlineData("staging", "https://api.dorriria.com")]
        [InlineData(" VNext ", "https://api.vnextdorriria.com")]
        public void EnvironmentSettingPicksTheAddress(string environment, string expected)
        {
            var provider = new DorririaApiAddressProvider(new TestSettings { ["com.dorriria.environment"] = environment });

            Assert.Equal(expected, provider.BaseAddress);
        }

        [Fact]
        public void EachProvidersOwnOverrideKeyWinsUnlessBlank()
        {
            var settings = new TestSettings
            {
                ["com.dorriria.environment"] = "dev",
                ["com.dorriria.api.override"] = "http://api.override",
                ["com.dorriria.identity.override"] = "http://identity.override",
                ["com.dorriria.users.override"] = "http://users.override",
                ["com.dorriria.techexchange.override"] = " "
            };

            Assert.Equal("http://api.override", new DorririaApiAddressProvider(settings).BaseAddress);
            Assert.Equal("http://identity.override", new IdentityAddressProvider(settings).BaseAddress);
            Assert.Equal("http://users.override", new UsersAddressProvider(settings).BaseAddress);
            // The techexchange override holds only a space, so this provider is expected to fall
            // back to the address for the dev environment.
            Assert.Equal("https://community.devdorriria.com", new TechExchangeAddressProvider(settings).BaseAddress);
        }
    }
}
