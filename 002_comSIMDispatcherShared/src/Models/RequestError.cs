/*
 * An exception that carries an Errorcode for a failed request.
 */
namespace com.SIMDispatcher.Shared.Models;

public class RequestError : Exception
{
    public Errorcode Error { get; set; }

    public RequestError(Errorcode error)
    {
        Error = error;
    }

    /// <summary>
    /// Reuses the inner exception's message and keeps that exception as InnerException.
    /// </summary>
    public RequestError(Errorcode error, Exception exception) : base(exception.Message, exception)
    {
        Error = error;
    }
}
