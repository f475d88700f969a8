using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Xunit;
using ZENNOMEX.ICentral.Configuration.Core;

namespace ZENNOMEX.ICentral.ApiConsumer.Client.Tests
{
    /// <summary>
    /// Runs the stand-in server in the test process on 127.0.0.1 and a free port.
    /// </summary>
    public sealed class DorririaServerFixture : IAsyncLifetime
    {
        public WebApplication App { get; private set; }

        public string Address => App.Urls.First();

        public string ClientId => App.Configuration["Client:Id"];

        public string ClientSecret => App.Configuration["Client:Secret"];

        public string UserName => App.Configuration["User:Name"];

        public string UserPassword => App.Configuration["User:Password"];

        /// <summary>
        /// Settings that point every override key at this server.
        /// </summary>
        public TestSettings Settings() => new TestSettings
        {
            ["com.dorriria.api.override"] = Address,
            ["com.dorriria.identity.override"] = Address,
            ["com.dorriria.users.override"] = Address
        };

        public DorririaApiAddressProvider Api() => new DorririaApiAddressProvider(Settings());

        public IdentityAddressProvider Identity() => new IdentityAddressProvider(Settings());

        public static async Task<WebApplication> Start(params string[] args)
        {
            var app = DorririaServer.Program.Build(new[] { "--urls", "http://127.0.0.1:0" }.Concat(args).ToArray());
            await app.StartAsync();
            return app;
        }

        /// <summary>
        /// Reads the API's answer: what it received, and the caller.
        /// </summary>
        public static async Task<JObject> Echo(HttpResponseMessage response)
        {
            Assert.True(response.IsSuccessStatusCode, "status " + response.StatusCode);
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        public async Task InitializeAsync()
        {
            App = await Start();
        }

        public async Task DisposeAsync()
        {
            await App.DisposeAsync();
        }
    }

    /// <summary>
    /// Settings of the tests' own, handed to the address providers.
    /// </summary>
    public sealed class TestSettings : Dictionary<string, string>, ISettingsReader
    {
        public string ReadStringValue(string key, string defaultValue) => TryGetValue(key, out var value) ? value : defaultValue;
    }
}
