using System;
using System.Threading.Tasks;

using ZENNOMEX.ICentral.ApiConsumer.Client;

namespace ApiConsumer.Example
{
    /// <summary>
    /// Gets a client-credentials token and calls the API with it.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Usage: ApiConsumer.Example CLIENT_ID SECRET PATH
        /// </summary>
        /// <param name="args">The client identifier, its secret and the API path to call.</param>
        /// <returns>0 when the API was called, 1 otherwise</returns>
        public static async Task<int> Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("Usage: ApiConsumer.Example CLIENT_ID SECRET PATH");
                return 1;
            }

            var tokenManager = new ClientCredentialTokenManager(args[0], args[1], "api");
            await tokenManager.GetToken();

            if (!tokenManager.HasToken)
            {
                Console.WriteLine("No token");
                return 1;
            }

            Console.WriteLine("Token: " + tokenManager.AccessToken);

            using (var response = await new AccessTokenApiClient(tokenManager.AccessToken).GetAsync(new Uri(args[2], UriKind.Relative)))
            {
                Console.WriteLine("Status: " + (int)response.StatusCode);
                Console.WriteLine(await response.Content.ReadAsStringAsync());
            }

            return 0;
        }
    }
}
