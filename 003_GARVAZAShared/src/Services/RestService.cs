/*
 * Wraps one RestSharp client so callers can send HTTP requests and get a uniform RestResult back.
 * Initialize must run exactly once before anything else; every other member throws
 * InvalidOperationException until it has. Each Execute variant builds a RestRequest, adds query
 * parameters and, depending on the variant, extra headers or a body, then awaits the shared client
 * while a Stopwatch times it. The outcome is logged through Serilog, at Information on success or
 * at Error with the response body and error message attached, and then wrapped in RestResult.
 * Headers set in Initialize or changed through PatchHeader live on the client and go out with
 * every later request.
 */
using RestSharp;
using RestSharp.Serializers.Json;
using Serilog;
using System.Diagnostics;
using System.Text.Json;
using System.Text.Json.Serialization;
using GARVAZA.Shared.Interfaces;
using GARVAZA.Shared.Models;

namespace GARVAZA.Shared.Services;

public class RestService : IRestService
{
    /// <summary>
    /// Null until Initialize runs. It then holds the base URL, timeout, user agent, serializer
    /// settings and default headers that every request shares.
    /// </summary>
    private RestClient client;

    /// <summary>
    /// Set only as the last step of Initialize, so a call that throws part way, for example on a
    /// blank URL, leaves the service uninitialized and Initialize can be called again.
    /// </summary>
    private bool initialized;

    /// <summary>
    /// One-time setup that creates the client. A null timeout falls back to 5 seconds, and a null
    /// header dictionary adds no default headers.
    /// </summary>
    public void Initialize(string baseUrl, Dictionary<string, string>? defaultHeaders = null, 
        TimeSpan? timeout = null, bool fixEndOfUrl = true)
    {
        // A second call throws instead of replacing the client, so settings made by the first
        // call, including any PatchHeader changes, are never silently lost.
        if (initialized)
        {
            throw new InvalidOperationException(
                $"{nameof(RestService)} already initialized");
        }

        // Empty and whitespace-only URLs are rejected as well as null, and all three are reported
        // as ArgumentNullException.
        if (string.IsNullOrWhiteSpace(baseUrl))
        {
            throw new ArgumentNullException(nameof(baseUrl));
        }

        if (fixEndOfUrl)
        {
            baseUrl = baseUrl.TrimEnd('/') + "/";
        }

        // The timeout is converted to whole milliseconds for MaxTimeout, so 5 s becomes 5000 and
        // any fraction of a millisecond is dropped by the int cast.
        timeout ??= TimeSpan.FromSeconds(5);
        // The user agent carries the assembly version. The serializer leaves out null properties
        // when writing JSON bodies and matches property names without regard to case when reading
        // responses.
        client = new RestClient(
            options: new RestClientOptions(baseUrl)
            {
                MaxTimeout = (int)timeout.Value.TotalMilliseconds,
                UserAgent = $"GARVAZA/{typeof(RestService).Assembly.GetName().Version} ({nameof(RestService)})"
            },
            configureSerialization:
            s => s.UseSystemTextJson(
                new JsonSerializerOptions()
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    PropertyNameCaseInsensitive = true
                })
        );
        // These headers become client-level default parameters and are sent with every request.
        if (defaultHeaders != null)
        {
            client.AddDefaultHeaders(defaultHeaders);
        }

        initialized = true;
    }

    /// <summary>
    /// Replaces or removes one client-level default header. A null or whitespace value removes the
    /// header and adds nothing back.
    /// </summary>
    public void PatchHeader(string key, string? value)
    {
        if (!initialized || client == null)
        {
            throw new InvalidOperationException(
                $"{nameof(RestService)} not initialized");
        }

        // The name is matched without regard to case. Only the first matching default parameter is
        // looked up, and removal is then requested by that parameter's own name as an HTTP header.
        var existing = client.DefaultParameters.FirstOrDefault(x =>
                !string.IsNullOrWhiteSpace(x.Name)
                && x.Name.Equals(key, StringComparison.InvariantCultureIgnoreCase));
        if (existing != null)
        {
            client.DefaultParameters.RemoveParameter(existing.Name!, ParameterType.HttpHeader);
        }

        // The header is re-added only with a real value, so PatchHeader("X-Key", null) works as a
        // delete.
        if (!string.IsNullOrWhiteSpace(value))
        {
            client.DefaultParameters.AddParameter(new HeaderParameter(key, value));
        }
    }

    /// <summary>
    /// Typed request with query parameters only. On success it returns the response deserialized as
    /// T.
    /// </summary>
    public async Task<RestResult> ExecuteAsync<T>(string resource, Method method, 
        params RestParams[] parameters)
    {
        if (!initialized || client == null)
        {
            throw new InvalidOperationException(
                $"{nameof(RestService)} not initialized");
        }

        // Timing starts before the request is built, so the logged duration covers building the
        // request as well as the network round trip.
        var stopwatch = new Stopwatch();
        stopwatch.Start();
        RestRequest request = new RestRequest(resource, method);
        foreach (var param in parameters)
        {
            // Every RestParams entry goes into the query string, whatever the HTTP method is.
            request.AddQueryParameter(param.Name, param.Value);
        }

        // Deserializes the body as T using the System.Text.Json options set in Initialize.
        var response = await client.ExecuteAsync<T>(request);
        stopwatch.Stop();
        if (response.IsSuccessful)
        {
            // Logs the absolute ResponseUri when it is present and falls back to the relative
            // resource otherwise. The elapsed time is rounded to 4 decimal places.
            Log.ForContext("RequestResource", request.Resource)
                .Information($"HTTP {method.ToString().ToUpper()} " +
                $"{(!string.IsNullOrWhiteSpace(response.ResponseUri?.ToString()) ? (object?)response.ResponseUri : request.Resource)} " +
                $"responded {(int)response.StatusCode} in {Math.Round(stopwatch.Elapsed.TotalMilliseconds, 4)} ms");
            // The success result carries response.Data as it came back. The ! only silences the
            // nullable warning and adds no check.
            return new RestResult(response.Data!, response.StatusCode.ToString());
        }

        // The failure log attaches the raw body and RestSharp's error message as structured
        // properties. When no response arrived at all, for example on a timeout, the status code
        // cast to int logs as 0.
        Log.ForContext("RequestResource", request.Resource)
            .ForContext("ResponseContent", response.Content)
            .ForContext("ResponseErrorMessage", response.ErrorMessage)
            .Error($"HTTP {method.ToString().ToUpper()} " +
            $"{(!string.IsNullOrWhiteSpace(response.ResponseUri?.ToString()) ? (object?)response.ResponseUri : request.Resource)} " +
            $"responded {(int)response.StatusCode} in {Math.Round(stopwatch.Elapsed.TotalMilliseconds, 4)} ms");
        // The failure result holds false, the status enum name (for example "NotFound") and the
        // raw body.
        return new RestResult(false, response.StatusCode.ToString(), response.Content);
    }

    /// <summary>
    /// Same flow as the typed query-only overload. The given headers are added to this request
    /// only, on top of the client's default headers.
    /// </summary>
    public async Task<RestResult> ExecuteAsync<T>(string resource, Method method, 
        Dictionary<string, string> headers, params RestParams[] parameters)
    {
        if (!initialized || client == null)
        {
            throw new InvalidOperationException(
                $"{nameof(RestService)} not initialized");
        }

        var stopwatch = new Stopwatch();
        stopwatch.Start();
        RestRequest request = new RestRequest(resource, method);
        // These headers are not stored on the client, so they do not affect later calls.
        request.AddHeaders(headers);
        foreach (var param in parameters)
        {
            request.AddQueryParameter(param.Name, param.Value);
        }

        var response = await client.ExecuteAsync<T>(request);
        stopwatch.Stop();
        if (response.IsSuccessful)
        {
            Log.ForContext("RequestResource", request.Resource)
                .Information($"HTTP {method.ToString().ToUpper()} " +
                $"{(!string.IsNullOrWhiteSpace(response.ResponseUri?.ToString()) ? (object?)response.ResponseUri : request.Resource)} " +
                $"responded {(int)response.StatusCode} in {Math.Round(stopwatch.Elapsed.TotalMilliseconds, 4)} ms");
            return new RestResult(response.Data!, response.StatusCode.ToString());
        }

        Log.ForContext("RequestResource", request.Resource)
            .ForContext("ResponseContent", response.Content)
            .ForContext("ResponseErrorMessage", response.ErrorMessage)
            .Error($"HTTP {method.ToString().ToUpper()} " +
            $"{(!string.IsNullOrWhiteSpace(response.ResponseUri?.ToString()) ? (object?)response.ResponseUri : request.Resource)} " +
            $"responded {(int)response.StatusCode} in {Math.Round(stopwatch.Elapsed.TotalMilliseconds, 4)} ms");
        return new RestResult(false, response.StatusCode.ToString(), response.Content);
    }

    /// <summary>
    /// Untyped variant. Nothing is deserialized, and on success the raw response body is returned
    /// as a string.
    /// </summary>
    public async Task<RestResult> ExecuteAsync(string resource, Method method, 
        params RestParams[] parameters)
    {
        if (!initialized || client == null)
        {
            throw new InvalidOperationException(
                $"{nameof(RestService)} not initialized");
        }

        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        RestRequest request = new RestRequest(resource, method);
        foreach (var param in parameters)
        {
            request.AddQueryParameter(param.Name, param.Value);
        }

        var response = await client.ExecuteAsync(request);
        stopwatch.Stop();
        if (response.IsSuccessful)
        {
            Log.ForContext("RequestResource", request.Resource)
                .Information($"HTTP {method.ToString().ToUpper()} " +
                $"{(!string.IsNullOrWhiteSpace(response.ResponseUri?.ToString()) ? (object?)response.ResponseUri : request.Resource)} " +
                $"responded {(int)response.StatusCode} in {Math.Round(stopwatch.Elapsed.TotalMilliseconds, 4)} ms");
            // Content is the raw text of the body, and the ! again adds no null check.
            return new RestResult(response.Content!, response.StatusCode.ToString());
        }

        Log.ForContext("RequestResource", request.Resource)
            .ForContext("ResponseContent", response.Content)
            .ForContext("ResponseErrorMessage", response.ErrorMessage)
            .Error($"HTTP {method.ToString().ToUpper()} " +
            $"{(!string.IsNullOrWhiteSpace(response.ResponseUri?.ToString()) ? (object?)response.ResponseUri : request.Resource)} " +
            $"responded {(int)response.StatusCode} in {Math.Round(stopwatch.Elapsed.TotalMilliseconds, 4)} ms");
        return new RestResult(false, response.StatusCode.ToString(), response.Content);
    }

    /// <summary>
    /// Serializes body as JSON with the client's options, so null properties are omitted. On
    /// success the response is deserialized as T.
    /// </summary>
    public async Task<RestResult> ExecuteWithJsonBodyAsync<T>(string resource, Method method, 
        object body, params RestParams[] parameters)
    {
        if (!initialized || client == null)
        {
            throw new InvalidOperationException(
                $"{nameof(RestService)} not initialized");
        }

        var stopwatch = new Stopwatch();
        stopwatch.Start();
        var request = new RestRequest(resource, method);
        // The body is added before the query parameters. The two are independent, so the order
        // does not change the request.
        request.AddJsonBody(body);
        foreach (var param in parameters)
        {
            request.AddQueryParameter(param.Name, param.Value);
        }

        var response = await client.ExecuteAsync<T>(request);
        stopwatch.Stop();
        if (response.IsSuccessful)
        {
            Log.ForContext("RequestResource", request.Resource)
                .Information($"HTTP {method.ToString().ToUpper()} " +
                $"{(!string.IsNullOrWhiteSpace(response.ResponseUri?.ToString()) ? (object?)response.ResponseUri : request.Resource)} " +
                $"responded {(int)response.StatusCode} in {Math.Round(stopwatch.Elapsed.TotalMilliseconds, 4)} ms");
            return new RestResult(response.Data!, response.StatusCode.ToString());
        }

        Log.ForContext("RequestResource", request.Resource)
            .ForContext("ResponseContent", response.Content)
            .ForContext("ResponseErrorMessage", response.ErrorMessage)
            .Error($"HTTP {method.ToString().ToUpper()} " +
            $"{(!string.IsNullOrWhiteSpace(response.ResponseUri?.ToString()) ? (object?)response.ResponseUri : request.Resource)} " +
            $"responded {(int)response.StatusCode} in {Math.Round(stopwatch.Elapsed.TotalMilliseconds, 4)} ms");
        return new RestResult(false, response.StatusCode.ToString(), response.Content);
    }

    /// <summary>
    /// Sends a JSON body without reading a typed response. The result reports only success and
    /// status, never a payload.
    /// </summary>
    public async Task<RestResult> ExecuteWithJsonBodyAsync(string resource, Method method, 
        object body, params RestParams[] parameters)
    {
        if (!initialized || client == null)
        {
            throw new InvalidOperationException(
                $"{nameof(RestService)} not initialized");
        }

        var stopwatch = new Stopwatch();
        stopwatch.Start();
        var request = new RestRequest(resource, method);
        request.AddJsonBody(body);
        foreach (var param in parameters)
        {
            request.AddQueryParameter(param.Name, param.Value);
        }

        // Untyped execution, because only IsSuccessful, StatusCode and, on failure, Content are
        // used afterwards.
        var response = await client.ExecuteAsync(request);
        stopwatch.Stop();
        if (response.IsSuccessful)
        {
            Log.ForContext("RequestResource", request.Resource)
                .Information($"HTTP {method.ToString().ToUpper()} " +
                $"{(!string.IsNullOrWhiteSpace(response.ResponseUri?.ToString()) ? (object?)response.ResponseUri : request.Resource)} " +
                $"responded {(int)response.StatusCode} in {Math.Round(stopwatch.Elapsed.TotalMilliseconds, 4)} ms");
        }
        else
        {
            Log.ForContext("RequestResource", request.Resource)
                .ForContext("ResponseContent", response.Content)
                .ForContext("ResponseErrorMessage", response.ErrorMessage)
                .Error($"HTTP {method.ToString().ToUpper()} " +
                $"{(!string.IsNullOrWhiteSpace(response.ResponseUri?.ToString()) ? (object?)response.ResponseUri : request.Resource)} " +
                $"responded {(int)response.StatusCode} in {Math.Round(stopwatch.Elapsed.TotalMilliseconds, 4)} ms");
        }

        // The content field is null on success and holds the raw error body on failure.
        return new RestResult(
                response.IsSuccessful,
                response.StatusCode.ToString(),
                response.IsSuccessful ? null : response.Content);
    }

    /// <summary>
    /// Sends body with a content type given as a string. This overload takes no query parameters
    /// and returns no payload.
    /// </summary>
    public async Task<RestResult> ExecuteWithCustomBodyAsync(string resource, 
        Method method, object body, string contentType)
    {
        if (!initialized || client == null)
        {
            throw new InvalidOperationException(
                $"{nameof(RestService)} not initialized");
        }

        var stopwatch = new Stopwatch();
        stopwatch.Start();
        RestRequest request = new RestRequest(resource, method);
        // The body is sent with the given content type instead of the client's JSON serializer
        // defaults.
        request.AddBody(body, contentType);
        var response = await client.ExecuteAsync(request);
        stopwatch.Stop();
        if (response.IsSuccessful)
        {
            Log.ForContext("RequestResource", request.Resource)
                .Information($"HTTP {method.ToString().ToUpper()} " +
                $"{(!string.IsNullOrWhiteSpace(response.ResponseUri?.ToString()) ? (object?)response.ResponseUri : request.Resource)} " +
                $"responded {(int)response.StatusCode} in {Math.Round(stopwatch.Elapsed.TotalMilliseconds, 4)} ms");
        }
        else
        {
            Log.ForContext("RequestResource", request.Resource)
                .ForContext("ResponseContent", response.Content)
                .ForContext("ResponseErrorMessage", response.ErrorMessage)
                .Error($"HTTP {method.ToString().ToUpper()} " +
                $"{(!string.IsNullOrWhiteSpace(response.ResponseUri?.ToString()) ? (object?)response.ResponseUri : request.Resource)} " +
                $"responded {(int)response.StatusCode} in {Math.Round(stopwatch.Elapsed.TotalMilliseconds, 4)} ms");
        }

        // Same result shape as the untyped JSON-body variant: a flag, the status name, and the
        // error body only on failure.
        return new RestResult(
                response.IsSuccessful,
                response.StatusCode.ToString(),
                response.IsSuccessful ? null : response.Content);
    }

    /// <summary>
    /// Typed counterpart of the custom-body call. It takes a ContentType value and query
    /// parameters, and deserializes a successful response as T with the client's JSON options.
    /// </summary>
    public async Task<RestResult> ExecuteWithCustomBodyAsync<T>(string resource, Method method,
        object body, ContentType contentType, params RestParams[] parameters)
    {
        if (!initialized || client == null)
        {
            throw new InvalidOperationException(
                $"{nameof(RestService)} not initialized");
        }

        var stopwatch = new Stopwatch();
        stopwatch.Start();
        RestRequest request = new RestRequest(resource, method);
        request.AddBody(body, contentType);
        foreach (var param in parameters)
        {
            // As in the other variants, these always go into the query string, even though the
            // body carries its own content.
            request.AddQueryParameter(param.Name, param.Value);
        }

        var response = await client.ExecuteAsync<T>(request);
        stopwatch.Stop();
        if (response.IsSuccessful)
        {
            Log.ForContext("RequestResource", request.Resource)
                .Information($"HTTP {method.ToString().ToUpper()} " +
                $"{(!string.IsNullOrWhiteSpace(response.ResponseUri?.ToString()) ? (object?)response.ResponseUri : request.Resource)} " +
                $"responded {(int)response.StatusCode} in {Math.Round(stopwatch.Elapsed.TotalMilliseconds, 4)} ms");
            // On success only the deserialized data and the status name are returned. The raw body
            // is not kept.
            return new RestResult(response.Data!, response.StatusCode.ToString());
        }

        Log.ForContext("RequestResource", request.Resource)
            .ForContext("ResponseContent", response.Content)
            .ForContext("ResponseErrorMessage", response.ErrorMessage)
            .Error($"HTTP {method.ToString().ToUpper()} " +
            $"{(!string.IsNullOrWhiteSpace(response.ResponseUri?.ToString()) ? (object?)response.ResponseUri : request.Resource)} " +
            $"responded {(int)response.StatusCode} in {Math.Round(stopwatch.Elapsed.TotalMilliseconds, 4)} ms");
        // The failure path matches every other typed variant, so callers can handle errors the
        // same way whichever overload they used.
        return new RestResult(false, response.StatusCode.ToString(), response.Content);
    }
}
