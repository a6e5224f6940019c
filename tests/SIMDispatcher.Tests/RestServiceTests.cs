/*
 * RestService is tested against a small HttpListener server that each test instance starts on a
 * local port. The constructor starts the listener and a background loop. The loop serves one
 * request at a time, stores the last request body and content type in fields, and answers by
 * method and path. Tests build services through Service, which calls Initialize with the base URL,
 * and then check status names, bodies, error content and the recorded fields. Dispose closes the
 * listener, which ends the loop.
 */
using System.Net;
using System.Text;
using GARVAZA.Shared.Models;
using GARVAZA.Shared.Services;
using RestSharp;

namespace SIMDispatcher.Tests;

/// <summary>
/// Bound from the server's JSON; its positional properties serialize under their own capitalised
/// names, as the echo assertions show.
/// </summary>
public record Item(int Id, string? Name, string? Note);

public sealed class RestServiceTests : IDisposable
{
    private readonly HttpListener listener = new();
    private readonly Task loop;
    private readonly int port = ServerFixture.FreePort();
    /// <summary>
    /// Written by the listener loop and read by the tests after the awaited call returns, which
    /// works because the loop handles requests one after another.
    /// </summary>
    private string lastBody = "";
    private string? lastContentType;

    public RestServiceTests()
    {
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        loop = Task.Run(ServeAsync);
    }

    /// <summary>
    /// Runs until GetContextAsync fails because the listener was closed; only those three exception
    /// types end the loop quietly.
    /// </summary>
    private async Task ServeAsync()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception e) when (e is HttpListenerException or ObjectDisposedException or InvalidOperationException)
            {
                return;
            }

            var request = context.Request;
            // The body is read before the answer is built, so the echo route can return it.
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                lastBody = await reader.ReadToEndAsync();
            }
            lastContentType = request.ContentType;

            // The item route returns query parameter q as name, the headers route returns the
            // X-Client and X-Extra request headers as name and note, echo returns the body, and
            // any other path gets 404 with plain text; an absent header interpolates as an empty
            // string.
            var (status, body) = (request.HttpMethod, request.Url!.AbsolutePath) switch
            {
                ("GET", "/api/items/5") => (200, $"{{\"id\":5,\"name\":\"{request.QueryString["q"]}\"}}"),
                ("GET", "/api/headers") => (200, $"{{\"id\":0,\"name\":\"{request.Headers["X-Client"]}\",\"note\":\"{request.Headers["X-Extra"]}\"}}"),
                ("POST", "/api/echo") => (200, lastBody),
                _ => (404, "Eintrag fehlt")
            };
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        listener.Close();
        // Waits at most five seconds for the loop to end after the listener is closed.
        loop.Wait(TimeSpan.FromSeconds(5));
    }

    private RestService Service(Dictionary<string, string>? headers = null)
    {
        var service = new RestService();
        // The base URL ends in /api, so resource paths such as items/5 resolve below it.
        service.Initialize($"http://127.0.0.1:{port}/api", headers);
        return service;
    }

    [Fact]
    public async Task TypedGet_SendsParametersInQueryAndBindsBody()
    {
        var result = await Service().ExecuteAsync<Item>("items/5", Method.Get, new RestParams("q", "Wache Nord"));

        Assert.True(result.Successful);
        // HttpStatusCode holds the name of the status, "OK" for 200.
        Assert.Equal("OK", result.HttpStatusCode);
        Assert.Equal(new Item(5, "Wache Nord", null), result.Result);
        Assert.Null(result.ErrorContent);
    }

    [Fact]
    public async Task UntypedGet_ReturnsRawBody()
    {
        var result = await Service().ExecuteAsync("items/5", Method.Get, new RestParams("q", "x"));

        Assert.True(result.Successful);
        Assert.Equal("{\"id\":5,\"name\":\"x\"}", result.Result);
    }

    [Fact]
    public async Task JsonBodyPost_SerialisesWithoutNullsAndBindsAnswer()
    {
        var service = Service();

        var result = await service.ExecuteWithJsonBodyAsync<Item>("echo", Method.Post, new Item(7, "Wache", null));

        // The serialized body leaves out null properties and keeps the record's property names as
        // written.
        Assert.Equal("{\"Id\":7,\"Name\":\"Wache\"}", lastBody);
        Assert.StartsWith("application/json", lastContentType);
        Assert.Equal(new Item(7, "Wache", null), result.Result);

        var plain = await service.ExecuteWithJsonBodyAsync("echo", Method.Post, new Item(8, null, "n"));
        Assert.True(plain.Successful);
        // The untyped JSON-body overload succeeds but gives no result text.
        Assert.Null(plain.Result);
        Assert.Equal("{\"Id\":8,\"Note\":\"n\"}", lastBody);
    }

    [Fact]
    public async Task CustomBody_IsSentAsGiven()
    {
        var result = await Service().ExecuteWithCustomBodyAsync("echo", Method.Post, "RTW 1;NEF 2", "text/plain");

        Assert.True(result.Successful);
        Assert.Equal("RTW 1;NEF 2", lastBody);
        Assert.StartsWith("text/plain", lastContentType);
    }

    [Fact]
    public async Task ErrorStatus_GivesNameAndBody()
    {
        var service = Service();

        var typed = await service.ExecuteAsync<Item>("missing", Method.Get);
        var json = await service.ExecuteWithJsonBodyAsync("missing", Method.Post, new Item(1, null, null));

        // For both the typed call and the JSON-body call, a 404 gives Successful false, the status
        // name, the raw response body as ErrorContent and no result.
        foreach (var result in new[] { typed, json })
        {
            Assert.False(result.Successful);
            Assert.Equal("NotFound", result.HttpStatusCode);
            Assert.Equal("Eintrag fehlt", result.ErrorContent);
            Assert.Null(result.Result);
        }
    }

    [Fact]
    public async Task TransportFailure_GivesStatusZero()
    {
        var service = new RestService();
        // No listener is started on this port, so the connection fails; the service reports status
        // "0" and no error content instead of throwing.
        service.Initialize($"http://127.0.0.1:{ServerFixture.FreePort()}/");

        var result = await service.ExecuteAsync<Item>("items/5", Method.Get);

        Assert.False(result.Successful);
        Assert.Equal("0", result.HttpStatusCode);
        Assert.True(string.IsNullOrEmpty(result.ErrorContent));
    }

    [Fact]
    public async Task Initialize_IsRequiredOnceWithABaseUrl()
    {
        var service = new RestService();
        // Calls before Initialize throw InvalidOperationException and a blank base URL throws
        // ArgumentNullException; after one successful Initialize, a second call throws as well.
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.ExecuteAsync("items/5", Method.Get));
        Assert.Throws<InvalidOperationException>(() => service.PatchHeader("X-Client", "a"));
        Assert.Throws<ArgumentNullException>(() => service.Initialize(" "));

        service.Initialize("http://127.0.0.1/");
        Assert.Throws<InvalidOperationException>(() => service.Initialize("http://127.0.0.1/"));
    }

    [Fact]
    public async Task PatchHeader_ReplacesOrRemovesDefaultHeader()
    {
        var service = Service(new Dictionary<string, string> { ["X-Client"] = "a" });
        // Reads back what the headers route echoed; the extra dictionary adds headers to this one
        // request only.
        async Task<Item> Headers(Dictionary<string, string>? extra = null) => (Item)(extra == null
            ? await service.ExecuteAsync<Item>("headers", Method.Get)
            : await service.ExecuteAsync<Item>("headers", Method.Get, extra)).Result!;

        Assert.Equal("a", (await Headers()).Name);

        service.PatchHeader("X-Client", "b");
        // The per-request header joins the replaced default header for one call; the next call
        // lacks X-Extra, so the note comes back empty.
        Assert.Equal(new Item(0, "b", "1"), await Headers(new() { ["X-Extra"] = "1" }));
        Assert.Equal(new Item(0, "b", ""), await Headers());

        // Passing null removes the default header, so the route echoes an empty name.
        service.PatchHeader("X-Client", null);
        Assert.Equal("", (await Headers()).Name);
    }
}
