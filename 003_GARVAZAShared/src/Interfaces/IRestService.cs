/*
 * Contract for an HTTP client over RestSharp. Initialize takes the base URL, default headers and
 * timeout, and PatchHeader changes a single header. The Execute methods send a request to a
 * resource with a given HTTP method and name-value RestParams, optionally with a JSON or custom
 * body, and return a RestResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RestSharp;
using GARVAZA.Shared.Models;

namespace GARVAZA.Shared.Interfaces
{
    public interface IRestService
    {
        void Initialize(string baseUrl, Dictionary<string, string>? defaultHeaders = null, TimeSpan? timeout = null, bool fixEndOfUrl = true);

        void PatchHeader(string key, string value);

        Task<RestResult> ExecuteAsync<T>(string resource, RestSharp.Method method, params RestParams[] parameters);

        Task<RestResult> ExecuteAsync(string resource, RestSharp.Method method, params RestParams[] parameters);

        Task<RestResult> ExecuteAsync<T>(string resource, RestSharp.Method method, Dictionary<string, string> headers,
            params RestParams[] parameters);

        Task<RestResult> ExecuteWithJsonBodyAsync<T>(string resource, RestSharp.Method method, object body,
            params RestParams[] parameters);

        Task<RestResult> ExecuteWithJsonBodyAsync(string resource, RestSharp.Method method, object body, params RestParams[] parameters);

        /// <summary>
        /// This overload takes the content type as a plain string and accepts no RestParams. The
        /// generic one below uses RestSharp.ContentType and does accept them.
        /// </summary>
        Task<RestResult> ExecuteWithCustomBodyAsync(string resource, RestSharp.Method method, object body, string contentType);

        Task<RestResult> ExecuteWithCustomBodyAsync<T>(string resource, RestSharp.Method method, object body, RestSharp.ContentType contentType, params RestParams[] parameters);
    }
}
