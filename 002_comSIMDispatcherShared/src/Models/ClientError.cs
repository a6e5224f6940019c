using System.Text.Json;
using System.Text.Json.Serialization;
using com.SIMDispatcher.Shared.Extensions;
using Sentry;
using Serilog;

namespace com.SIMDispatcher.Shared.Models
{
  /// <summary>
  /// An clienterror to display to the user and take action to log it.
  /// </summary>
  public class ClientError : Exception
  {
    /// <summary>
    /// The unique errocode.
    /// </summary>
    public Errorcode Code { get; set; }
    /// <summary>
    /// The errormessage to display in a messagebox (from resources localized).
    /// </summary>
    public string? Message { get; set; }

    /// <summary>
    /// Used to convert Exceptions to ClientError.
    /// Tries to find errorcode from exception message.
    /// </summary>
    /// <param name="ex">The exception</param>
    /// <param name="language">The language you want the message to display</param>
    public ClientError(Exception ex, string language = "") : base(ex.Message, ex)
    {
      // The exception message is first read as a JSON error body. Plain text such as
      // "Unauthorized" or "0" is not valid JSON, so the deserializer throws and we fall through to
      // the string checks below.
      try
      {
        // A message of literal "null" deserializes to null without throwing, so the null check
        // below is still needed before using the result.
        var errorResponse = JsonSerializer.Deserialize<ErrorResponse>(ex.Message);
        if (errorResponse != null)
        {
          // When the body parses, its code wins and nothing is sent to Sentry or logged as an
          // error, since the failure was already classified.
          this.Code = errorResponse.Error;
          this.Message = this.Code.GetDisplayDescription(language);
          return;
        }
      }
      catch (Exception e)
      {
        // A parse failure is expected for non-JSON messages, so it is logged only as a warning and
        // never reported.
        Log.Warning(e.Message);
      }
      // These comparisons are exact and case-sensitive; any other spelling ends up as
      // UnknownError.
      if (ex.Message.Equals("Unauthorized"))
      {
        this.Code = Errorcode.NoPermission;
      }
      else if (ex.Message.Equals("0"))
      {
        // A message of "0" is treated as no response at all, which is mapped to a missing
        // connection.
        this.Code = Errorcode.NoInternetConnection;
      }
      else
      {
        this.Code = Errorcode.UnknownError;
        // Only unclassified failures reach Sentry, so known codes never fill the error tracker.
        SentrySdk.CaptureException(ex);
        Log.Error(ex, "Exception: {Message}", ex.Message);
      }
      // Runs for every fallback branch, so Message always holds a localized text even for unknown
      // errors.
      this.Message = this.Code.GetDisplayDescription(language);
    }

    /// <summary>
    /// Used to directly send an errorcode and get the message to this errorcode.
    /// </summary>
    /// <param name="errorcode"></param>
    /// <param name="language"></param>
    public ClientError(Errorcode errorcode, string language = "") : base(errorcode.GetDisplayDescription(), new Exception(errorcode.ToString()))
    {
      // The base message above uses the default language, while Message uses the requested one;
      // they can differ.
      this.Code = errorcode;
      this.Message = this.Code.GetDisplayDescription(language);
    }

    /// <summary>
    /// Returns the combined message.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return $"{this.Code}: {this.Message}";
    }
  }
}
