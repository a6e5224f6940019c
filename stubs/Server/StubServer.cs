// Stand-in for the game's logon and realm servers (not available here): builds the web app,
// reads the port settings, checks bearer tokens and writes error replies in the shape 002's
// ClientError parses ({"Error": <Errorcode number>, "Message": "..."}, PascalCase).
using System.Diagnostics.CodeAnalysis;
using System.Security.Claims;
using System.Text.Json;
using com.SIMDispatcher.Shared.Models;
using GARVAZA.Shared.Extensions;
using Microsoft.AspNetCore.Authorization;

namespace SIMDispatcher.Server;

/// <summary>An error reply: HTTP status plus Errorcode. Thrown by the route handlers.</summary>
public class ApiError(int status, Errorcode code, string? message = null) : Exception(message ?? code.ToString())
{
    public int Status { get; } = status;
    public Errorcode Code { get; } = code;
}

public static class StubServer
{
    // Default options: PascalCase names, enums as numbers, as ClientError reads them.
    private static readonly JsonSerializerOptions ErrorJson = new();

    /// <summary>
    /// Settings (command line, environment or appsettings): LogonPort (5002), RealmPort (5003),
    /// RealmHost ("localhost", the host name sessions name for their realm), AesKey and AesIv (the
    /// client's development ones, for passwords the server sets), and LogonApi's.
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var logonPort = builder.Configuration.GetValue("LogonPort", 5002);
        var realmPort = builder.Configuration.GetValue("RealmPort", 5003);
        var realmHost = builder.Configuration.GetValue("RealmHost", "localhost");
        builder.WebHost.UseUrls($"http://localhost:{logonPort}", $"http://localhost:{realmPort}");
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.Services.AddSignalR();
        builder.Services.AddSingleton(new Store { RealmHostname = $"{realmHost}:{realmPort}" });
        builder.Services.AddSingleton<Push>();
        builder.Services.AddCryptoService(options =>
        {
            options.AesKey = builder.Configuration.GetValue("AesKey", "UDAQUr3rXpWy2zrdkL3RBlfRpSOxyxRqIU464FrJbuc=");
            options.AesIv = builder.Configuration.GetValue("AesIv", "aqZI5p2UiOdUT2rrbHLoDg==");
        });

        var app = builder.Build();
        var store = app.Services.GetRequiredService<Store>();
        app.Use(async (ctx, next) =>
        {
            // API requests run one at a time under the store's gate; hub connections take it
            // only here, for the token check.
            await store.Gate.WaitAsync();
            var locked = true;
            try
            {
                var endpoint = ctx.GetEndpoint();
                if (endpoint != null && endpoint.Metadata.GetMetadata<IAllowAnonymous>() == null)
                {
                    var user = store.UserByToken(Token(ctx.Request)) ?? throw new ApiError(401, Errorcode.TokenInvalid);
                    ctx.Items[nameof(User)] = user;
                    ctx.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, user.Id.ToString())], "Bearer"));
                }

                if (!ctx.Request.Path.StartsWithSegments("/api"))
                {
                    store.Gate.Release();
                    locked = false;
                }

                await next();
            }
            catch (ApiError e) when (!ctx.Response.HasStarted)
            {
                ctx.Response.StatusCode = e.Status;
                await ctx.Response.WriteAsJsonAsync(new ErrorResponse { Error = e.Code, Message = e.Message }, ErrorJson);
            }
            finally
            {
                if (locked)
                {
                    store.Gate.Release();
                }
            }
        });

        LogonApi.Map(app, $"*:{logonPort}");
        RealmApi.Map(app, $"*:{realmPort}");
        app.MapHub<BroadcastHub>("/hubs/broadcast").RequireHost($"*:{logonPort}").AllowAnonymous();
        app.MapHub<UserHub>("/hubs/user").RequireHost($"*:{logonPort}");
        app.MapHub<SessionHub>("/hubs/session").RequireHost($"*:{realmPort}");
        return app;
    }

    /// <summary>The user the request's token belongs to (set by the token check).</summary>
    public static User Me(HttpContext ctx) => (User)ctx.Items[nameof(User)]!;

    public static ApiError BadRequest(Errorcode code) => new ApiError(400, code);

    public static ApiError Forbidden(Errorcode code = Errorcode.NoPermission) => new ApiError(403, code);

    public static ApiError NotFound(Errorcode code = Errorcode.RequestedDataNotFound) => new ApiError(404, code);

    /// <summary>Throws the error reply when the condition holds.</summary>
    public static void RefuseIf([DoesNotReturnIf(true)] bool condition, ApiError error)
    {
        if (condition)
        {
            throw error;
        }
    }

    public static T Found<T>(T? item, Errorcode code = Errorcode.RequestedDataNotFound) where T : class => item ?? throw NotFound(code);

    /// <summary>Backend routes: only a user with SpecialRole Developer (the Developers setting
    /// gives it at registration; no route grants it).</summary>
    public static void RequireDeveloper(User user)
    {
        RefuseIf(user.SpecialRole != UserSpecialRole.Developer, Forbidden());
    }

    /// <summary>Creating or joining a session needs the full version or a running trial.</summary>
    public static void RequireLicence(User user)
    {
        RefuseIf(!user.Fullversion && user.TrialUntil <= DateTime.UtcNow, Forbidden(Errorcode.TrialExpired));
    }

    public static bool Same(string? a, string? b) => !string.IsNullOrWhiteSpace(a) && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    /// <summary>The bearer token: Authorization header, or access_token query (hubs on
    /// WebSockets/SSE).</summary>
    private static string? Token(HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : request.Query["access_token"].FirstOrDefault();
    }
}
