/*
 * Result of an IRestService call: the HTTP status code as a string, plus either a result object or
 * error content.
 */
namespace GARVAZA.Shared.Models
{
    public class RestResult
    {
        public bool Successful { get; set; }

        public string HttpStatusCode { get; set; }

        public object? Result { get; set; }

        public string? ErrorContent { get; set; }

        public RestResult(bool successful, string httpStatusCode, string? errorContent)
        {
            Successful = successful;
            HttpStatusCode = httpStatusCode;
            ErrorContent = errorContent;
        }

        /// <summary>
        /// This constructor always marks the call as successful and leaves ErrorContent null.
        /// </summary>
        public RestResult(object? result, string httpStatusCode)
        {
            Result = result;
            Successful = true;
            HttpStatusCode = httpStatusCode;
        }

    }
}
