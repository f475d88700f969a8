// Stand-in for the Dorriria identity service (its token routes) and the Dorriria API, which
// cannot be had here. It knows the one client and the one user of its appsettings.json, issues
// random tokens to them and remembers whom each token was issued to. Every request that is not a
// token request is the API: it answers with what it received and who the caller is.

using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;

using Microsoft.Extensions.Primitives;

namespace DorririaServer
{
    /// <summary>
    /// The stand-in server
    /// </summary>
    public static class Program
    {
        private static readonly string[] TokenPaths = { "/connect/token", "/identity/connect/token" };

        /// <summary>
        /// Starts the server, e.g. with <c>--urls http://127.0.0.1:5080</c>.
        /// </summary>
        /// <param name="args">The command-line arguments.</param>
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// Builds the server's app from command-line arguments, without starting it.
        /// </summary>
        /// <param name="args">The command-line arguments, e.g. <c>--urls</c>.</param>
        /// <returns>The app, ready to run</returns>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            var app = builder.Build();

            var clientId = app.Configuration["Client:Id"];
            var clientSecret = app.Configuration["Client:Secret"];
            var userName = app.Configuration["User:Name"];
            var userPassword = app.Configuration["User:Password"];

            // Issued tokens, each with the client or user it was issued to.
            var accessTokens = new ConcurrentDictionary<string, string>();
            var refreshTokens = new ConcurrentDictionary<string, string>();

            async Task Token(HttpContext context)
            {
                string? caller = null;
                var refreshable = false;

                if (context.Request.HasFormContentType)
                {
                    var form = await context.Request.ReadFormAsync();
                    var clientValid = form["client_id"] == clientId && form["client_secret"] == clientSecret;

                    switch (form["grant_type"].ToString())
                    {
                        case "client_credentials":
                            caller = clientValid ? clientId : null;
                            break;

                        case "password":
                            caller = clientValid && form["username"] == userName && form["password"] == userPassword ? userName : null;
                            refreshable = true;
                            break;

                        case "refresh_token":
                            caller = clientValid && refreshTokens.TryGetValue(form["refresh_token"].ToString(), out var owner) ? owner : null;
                            refreshable = true;
                            break;
                    }
                }

                if (caller == null)
                {
                    context.Response.StatusCode = StatusCodes.Status400BadRequest;
                    await context.Response.WriteAsJsonAsync(new { error = "invalid_grant" });
                    return;
                }

                var answer = new Dictionary<string, object>
                {
                    ["access_token"] = Issue(accessTokens, caller),
                    ["token_type"] = "Bearer",
                    ["expires_in"] = 3600
                };

                if (refreshable)
                {
                    answer["refresh_token"] = Issue(refreshTokens, caller);
                }

                await context.Response.WriteAsJsonAsync(answer);
            }

            // The caller that an Authorization header names, or null when it names no one.
            string? Authenticate(string authorization)
            {
                if (authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                {
                    return accessTokens.TryGetValue(authorization.Substring(7).Trim(), out var owner) ? owner : null;
                }

                if (authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
                        return credentials == userName + ":" + userPassword ? userName : null;
                    }
                    catch (FormatException)
                    {
                        return null;
                    }
                }

                return null;
            }

            async Task Api(HttpContext context)
            {
                string? caller = null;
                var authorization = context.Request.Headers.Authorization;

                if (!StringValues.IsNullOrEmpty(authorization))
                {
                    caller = Authenticate(authorization.ToString());

                    if (caller == null)
                    {
                        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                        return;
                    }
                }

                using var reader = new StreamReader(context.Request.Body);

                await context.Response.WriteAsJsonAsync(new
                {
                    method = context.Request.Method,
                    path = context.Request.Path + context.Request.QueryString,
                    headers = context.Request.Headers.ToDictionary(header => header.Key, header => header.Value.ToString()),
                    body = await reader.ReadToEndAsync(),
                    caller
                });
            }

            app.Run(context => HttpMethods.IsPost(context.Request.Method) && TokenPaths.Contains(context.Request.Path.Value)
                ? Token(context)
                : Api(context));

            return app;
        }

        private static string Issue(ConcurrentDictionary<string, string> tokens, string caller)
        {
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            tokens[token] = caller;
            return token;
        }
    }
}
