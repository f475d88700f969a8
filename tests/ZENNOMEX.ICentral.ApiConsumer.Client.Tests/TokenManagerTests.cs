/*
 * Exercises the token managers against the test server, covering client-credentials tokens,
 * password tokens with refresh, a failed request and expiry. The tests share one server through
 * the class fixture. One test starts a second server whose user has a different password, so that
 * the first server refuses a later request.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xunit;

namespace ZENNOMEX.ICentral.ApiConsumer.Client.Tests
{
    public class TokenManagerTests : IClassFixture<DorririaServerFixture>
    {
        private readonly DorririaServerFixture server;

        public TokenManagerTests(DorririaServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Settings point both override keys at the same server, so both providers reach its token
        /// route. A client-credentials answer carries no refresh token, so RefreshToken must leave
        /// the access token unchanged.
        /// </summary>
        [Theory]
        [InlineData(typeof(IdentityAddressProvider))]
        [InlineData(typeof(UsersAddressProvider))]
        public async Task ClientCredentialsGiveATokenThatDoesNotRefresh(Type providerType)
        {
            var provider = (IBaseAddressProvider)Activator.CreateInstance(providerType, server.Settings());
            var manager = new ClientCredentialTokenManager(server.ClientId, server.ClientSecret, "api", provider);

            await manager.GetToken();

            Assert.True(manager.HasToken);
            Assert.False(manager.IsExpired);
            Assert.False(manager.CanRefresh);

            var token = manager.AccessToken;
            await manager.RefreshToken();
            Assert.Equal(token, manager.AccessToken);

            await manager.ClearToken();
            Assert.False(manager.HasToken);
        }

        [Fact]
        public async Task WrongSecretGivesNoToken()
        {
            var manager = new ClientCredentialTokenManager(server.ClientId, "wrong", "api", server.Identity());

            await manager.GetToken();

            Assert.False(manager.HasToken);
        }

        [Fact]
        public async Task UserTokenRefreshesToANewTokenThatTheApiAccepts()
        {
            var manager = new UserTokenManager(server.UserName, server.UserPassword, server.ClientId, server.ClientSecret, "api", server.Identity());

            await manager.GetToken();
            Assert.True(manager.CanRefresh);

            var first = manager.AccessToken;
            await manager.RefreshToken();

            // The server issues random tokens, so a successful refresh must change the access
            // token. The new token must still map to the user.
            Assert.NotEqual(first, manager.AccessToken);
            var echo = await DorririaServerFixture.Echo(await new AccessTokenApiClient(manager.AccessToken, server.Api()).GetAsync(new Uri("/me", UriKind.Relative)));
            Assert.Equal(server.UserName, (string)echo["caller"]);
        }

        [Fact]
        public async Task FailedUserGetTokenKeepsTheTokenHeldBefore()
        {
            // A second stand-in whose user has another password gives the manager its token; the
            // first stand-in then refuses that password.
            await using var other = await DorririaServerFixture.Start("--User:Password=other-password");
            var settings = new TestSettings { ["com.dorriria.identity.override"] = other.Urls.First() };
            var manager = new UserTokenManager(server.UserName, "other-password", server.ClientId, server.ClientSecret, "api", new IdentityAddressProvider(settings));

            await manager.GetToken();
            var held = manager.AccessToken;
            Assert.NotNull(held);

            // Pointing the override at the main server is meant to make this second GetToken fail,
            // because there the user's password differs. The assertion then requires the earlier
            // token to stay.
            settings["com.dorriria.identity.override"] = server.Address;
            await manager.GetToken();

            Assert.Equal(held, manager.AccessToken);
        }

        /// <summary>
        /// With ExpiresIn at 3600, a token requested 3601 seconds ago is past RequestedOn plus 3600
        /// and counts as expired. One requested 60 seconds ago still has 3540 seconds left.
        /// </summary>
        [Theory]
        [InlineData(-3601, true)]
        [InlineData(-60, false)]
        public void ExpiredOnceRequestedOnPlusExpiresInHasPassed(int requestedSecondsAgo, bool expired)
        {
            var tokenInfo = new TokenInfo { Token = "held", ExpiresIn = 3600, RequestedOn = DateTime.Now.AddSeconds(requestedSecondsAgo) };

            // This constructor takes an existing TokenInfo, so IsExpired is judged without any
            // request to the server.
            var manager = new ClientCredentialTokenManager(tokenInfo, server.ClientId, server.ClientSecret, "api", server.Identity());

            Assert.Equal(expired, manager.IsExpired);
        }
    }
}
