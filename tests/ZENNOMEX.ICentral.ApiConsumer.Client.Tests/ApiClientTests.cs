/*
 * Sends requests through each kind of API client to the in-process test server. That server's API
 * route answers with the method, path, headers, body and caller it received. The class shares one
 * DorririaServerFixture, so the server, its port and the tokens it issues persist across these
 * tests. Each test builds its own clients from the fixture's address providers.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;
using Xunit;

namespace ZENNOMEX.ICentral.ApiConsumer.Client.Tests
{
    public class ApiClientTests : IClassFixture<DorririaServerFixture>
    {
        /// <summary>
        /// AssertReceived requires the echoed path to equal this text exactly, query string
        /// included, after the client resolves it against the provider's base address.
        /// </summary>
        private static readonly Uri Items = new Uri("/items/7?full=true", UriKind.Relative);

        private readonly DorririaServerFixture server;

        public ApiClientTests(DorririaServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public async Task RequestsReachTheApiWithTheirMethodPathAndBody()
        {
            var client = new GenericApiClient(server.Api());

            await AssertReceived(client.GetAsync(Items), "GET", "");
            await AssertReceived(client.PostAsync(Items, new StringContent("created")), "POST", "created");
            await AssertReceived(client.PutAsync(Items, new StringContent("changed")), "PUT", "changed");
            await AssertReceived(client.DeleteAsync(Items), "DELETE", "");
        }

        [Fact]
        public async Task CustomHeadersAreSentReplacedAndCleared()
        {
            var client = new GenericApiClient(server.Api());

            // Before any custom header is added, the echoed Accept value must be application/json.
            Assert.Equal("application/json", (string)(await Headers(client))["Accept"]);

            // Adding the same name twice must leave only the last value. A custom Accept must
            // replace the default value rather than join it.
            client.AddCustomHeader("X-Trace", "first");
            client.AddCustomHeader("X-Trace", "second");
            client.AddCustomHeader("Accept", "text/plain");
            var headers = await Headers(client);

            Assert.Equal("second", (string)headers["X-Trace"]);
            Assert.Equal("text/plain", (string)headers["Accept"]);

            client.ClearCustomHeaders();
            headers = await Headers(client);

            // After clearing, the echo has no X-Trace key, so indexing the JObject yields null,
            // and the default Accept is back.
            Assert.Null(headers["X-Trace"]);
            Assert.Equal("application/json", (string)headers["Accept"]);
        }

        [Fact]
        public async Task BasicAuthNamesTheUserAndRefusesAWrongPassword()
        {
            var client = new BasicAuthApiClient(server.UserName, server.UserPassword, server.Api());
            var wrong = new BasicAuthApiClient(server.UserName, "wrong", server.Api());

            // The server decodes the Basic credentials and echoes the user name as the caller. A
            // wrong password gets a 401 with no echo, so only the status is checked.
            Assert.Equal(server.UserName, (string)(await DorririaServerFixture.Echo(await client.GetAsync(Items)))["caller"]);
            Assert.Equal(HttpStatusCode.Unauthorized, (await wrong.GetAsync(Items)).StatusCode);
        }

        [Fact]
        public async Task AccessTokenFromATokenManagerNamesItsClientAndAnUnknownOneIsRefused()
        {
            var manager = new ClientCredentialTokenManager(server.ClientId, server.ClientSecret, "api", server.Identity());
            await manager.GetToken();

            var client = new AccessTokenApiClient(manager.AccessToken, server.Api());
            // The server accepts only tokens it issued. This string must therefore get a 401,
            // while the manager's token is echoed with the client id as its caller.
            var unknown = new AccessTokenApiClient("not-issued", server.Api());

            Assert.Equal(server.ClientId, (string)(await DorririaServerFixture.Echo(await client.GetAsync(Items)))["caller"]);
            Assert.Equal(HttpStatusCode.Unauthorized, (await unknown.GetAsync(Items)).StatusCode);
        }

        private static async Task AssertReceived(Task<HttpResponseMessage> request, string method, string body)
        {
            var echo = await DorririaServerFixture.Echo(await request);

            Assert.Equal(method, (string)echo["method"]);
            Assert.Equal("/items/7?full=true", (string)echo["path"]);
            Assert.Equal(body, (string)echo["body"]);
        }

        private static async Task<JObject> Headers(GenericApiClient client)
        {
            return (JObject)(await DorririaServerFixture.Echo(await client.GetAsync(Items)))["headers"];
        }
    }
}
