/*
 * Turns a RestSharp response into a failure flag. When the call was not successful, it first logs
 * the request resource and the error message through Serilog.
 */
using RestSharp;
using Serilog;

namespace com.SIMDispatcher.Shared.Extensions;

public static class RestResponseExtensions
{
    public static bool IsRequestFailed(this RestResponse response, ILogger logger)
    {
        if (!response.IsSuccessful)
        {
            logger.Error("Request {Resource} failed ({ErrorMessage})",
                response.Request.Resource, response.ErrorMessage);
        }

        return !response.IsSuccessful;
    }
}
