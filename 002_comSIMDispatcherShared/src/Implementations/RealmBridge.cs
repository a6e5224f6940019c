/*
 * Wraps a REST service as a typed client for a server's endpoints. Each public method builds a
 * relative path plus optional named parameters or a JSON body, awaits the call, and passes the
 * RestResult to ProcessResult. ProcessResult unwraps the payload on success and otherwise throws
 * an exception built from the error content or the status code. Each call sits in a try block
 * whose catch hands any exception, including those thrown by ProcessResult, to
 * LogonService.HandleException and throws whatever exception that returns. Initialize and
 * PatchHeader forward directly to the same REST service that every request uses.
 */
using com.SIMDispatcher.Shared.Interfaces;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using RestSharp;
using GARVAZA.Shared.Interfaces;
using GARVAZA.Shared.Models;

namespace com.SIMDispatcher.Shared.Implementations;

public class RealmBridge : IRealmBridge
{
    /// <summary>
    /// Both dependencies are injected once and kept in readonly fields. The REST service also
    /// receives the base URL and the header changes made through Initialize and PatchHeader.
    /// </summary>
    public RealmBridge(IRestService restService, LogonService logonService)
    {
        _restService = restService;
        _logonService = logonService;
    }

    /// <summary>
    /// ProcessResult casts the stored result to GameContent. If the REST service produced another
    /// runtime type, the InvalidCastException is caught below and passed to HandleException like
    /// any server error.
    /// </summary>
    public async Task<GameContent> GameContentGetAsync()
    {
        try
        {
            var result = await _restService.ExecuteAsync<GameContent>("game/content", Method.Get);
            return ProcessResult<GameContent>(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// Only non-null arguments become parameters, in the order gamespeed, reduceMissionload,
    /// sessionAccess. For example, GamePostAsync(gamespeed: 2) sends just gamespeed=2, and a call
    /// with no arguments posts no parameters at all.
    /// </summary>
    public async Task GamePostAsync(int? gamespeed = null, SessionAccess? access = null, int? reduceMissionload = null)
    {
        try
        {
            var restParams = new List<RestParams>();
            if (gamespeed != null)
            {
                restParams.Add(new RestParams("gamespeed", gamespeed.Value.ToString()));
            }
            if (reduceMissionload != null)
            {
                restParams.Add(new RestParams("reduceMissionload", reduceMissionload.Value.ToString()));
            }
            if (access != null)
            {
                // The enum is sent by its member name from ToString, not by its numeric value.
                restParams.Add(new RestParams("sessionAccess", access.Value.ToString()));
            }
            // The collection expression spreads the list into a fresh collection for the call, so
            // an empty list yields a request with no parameters.
            var result = await _restService.ExecuteAsync("game", Method.Post, [.. restParams]);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task<GameSync> GameSyncGetAsync()
    {
        try
        {
            var result = await _restService.ExecuteAsync<GameSync>("game/sync", Method.Get);
            return ProcessResult<GameSync>(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task<GameDebug> GameDebugGetAsync()
    {
        try
        {
            var result = await _restService.ExecuteAsync<GameDebug>("game/debug", Method.Get);
            return ProcessResult<GameDebug>(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// The address travels as a JSON body even though the verb is GET. houseNumber and searchFormat
    /// are always sent, as empty strings when omitted. The returned double array is passed back
    /// without any check on its length.
    /// </summary>
    public async Task<double[]> GeocodingGetAsync(Address address, string houseNumber = "", string searchFormat = "")
    {
        try
        {
            var result = await _restService.ExecuteWithJsonBodyAsync<double[]>("geocoding", Method.Get, address, new RestParams("houseNumber", houseNumber), new RestParams("searchFormat", searchFormat));
            return ProcessResult<double[]>(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task IncomingCallAcceptPostAsync(int incomingCallId)
    {
        try
        {
            // The call id goes into the path rather than into a parameter.
            var result = await _restService.ExecuteAsync($"incomingcall/accept/{incomingCallId}", Method.Post);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// Disconnect and hold take no id, unlike accept, so they act on whatever call the server
    /// treats as current.
    /// </summary>
    public async Task IncomingCallDisconnectPostAsync()
    {
        try
        {
            var result = await _restService.ExecuteAsync("incomingcall/disconnect", Method.Post);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task OutgoingCallDisconnectPostAsync()
    {
        try
        {
            // Despite the method name, this issues DELETE on outgoingcall, not a POST.
            var result = await _restService.ExecuteAsync("outgoingcall", Method.Delete);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task IncomingCallHoldPostAsync()
    {
        try
        {
            var result = await _restService.ExecuteAsync("incomingcall/hold", Method.Post);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task<OutgoingCall> OutgoingCallDialPostAsync(string number)
    {
        try
        {
            // The dialled number is sent as a named parameter, and the server's OutgoingCall reply
            // is returned.
            var result = await _restService.ExecuteAsync<OutgoingCall>("outgoingcall/dial", Method.Post, new RestParams("number", number));
            return ProcessResult<OutgoingCall>(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// Passes the base URL on, with the other three arguments fixed at null, null and true. The
    /// paths used by the methods here carry no host, so this call supplies it.
    /// </summary>
    public void Initialize(string baseUrl)
    {
        _restService.Initialize(baseUrl, null, null, true);
    }

    public async Task OperationClosePostAsync(int operationId)
    {
        try
        {
            var result = await _restService.ExecuteAsync($"operation/{operationId}/close", Method.Post);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task OperationDispatchPostAsync(int operationId, List<int> unitIds, string agentName)
    {
        try
        {
            // The unit id list is the JSON body and agentName is a named parameter. An empty list
            // is still sent.
            var result = await _restService.ExecuteWithJsonBodyAsync($"operation/{operationId}/dispatch", Method.Post, unitIds, new RestParams("agentName", agentName));
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task OperationMessagePostAsync(int operationId, string text)
    {
        try
        {
            // The message text goes as a named parameter, not as a body;
            // OperationSendSupporterPostAsync follows the same pattern.
            var result = await _restService.ExecuteAsync($"operation/{operationId}/message", Method.Post, new RestParams("text", text));
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task OperationPatchAsync(Operation operation)
    {
        try
        {
            // The whole Operation object is serialized as the body. No id appears in the path,
            // unlike the other operation endpoints.
            var result = await _restService.ExecuteWithJsonBodyAsync("operation", Method.Patch, operation);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task<int> OperationPostAsync(string agentName, string callerNumber = "")
    {
        try
        {
            // ProcessResult unboxes the result to int, so a null or non-int result throws, and
            // that exception is then routed through HandleException. callerNumber defaults to
            // empty and is always sent.
            var result = await _restService.ExecuteAsync<int>("operation", Method.Post, new RestParams("agentName", agentName), new RestParams("callerNumber", callerNumber));
            return ProcessResult<int>(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task OperationSendSupporterPostAsync(int operationId, string supporter)
    {
        try
        {
            var result = await _restService.ExecuteAsync($"operation/{operationId}/sendsupporter", Method.Post, new RestParams("supporter", supporter));
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task<int> OperationWithLocationPostAsync(string agentName, Location location, string callerNumber)
    {
        try
        {
            // The location travels as the JSON body, while agentName and callerNumber are
            // parameters. Unlike OperationPostAsync, callerNumber has no default here.
            var result = await _restService.ExecuteWithJsonBodyAsync<int>("operation/withlocation", Method.Post, location, new RestParams("agentName", agentName), new RestParams("callerNumber", callerNumber));
            return ProcessResult<int>(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public void PatchHeader(string key, string value)
    {
        _restService.PatchHeader(key, value);
    }

    public async Task ShutdownPostAsync(DateTime? utcTime)
    {
        try
        {
            // The time is formatted in 24-hour form with the invariant culture, so separators do
            // not follow the machine's locale. The value is not converted to UTC here, and a null
            // utcTime passes a null parameter value.
            var result = await _restService.ExecuteAsync("shutdown", Method.Post, new RestParams("utcTime", utcTime?.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// All three test methods POST under test/, and only TestMissionAsync sends a parameter.
    /// </summary>
    public async Task TestClearPostAsync()
    {
        try
        {
            var result = await _restService.ExecuteAsync("test/clear", Method.Post);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task TestRadioCheckAsync()
    {
        try
        {
            var result = await _restService.ExecuteAsync("test/radiocheck", Method.Post);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task TestMissionAsync(int missionId)
    {
        try
        {
            var result = await _restService.ExecuteAsync("test/mission", Method.Post, new RestParams("missionId", missionId.ToString()));
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task RadiogroupPostAsync(int radiogroupId, RadiogroupTextCommandcenter radiogroupText, int? callUnitId, string custom = "")
    {
        try
        {
            // radiogroupText is sent by name. A null callUnitId becomes an empty string, because
            // Nullable<int>.ToString returns empty when there is no value.
            var result = await _restService.ExecuteAsync($"radiogroup/{radiogroupId}", Method.Post, new RestParams("radiogroupText", radiogroupText.ToString()), new RestParams("callUnitId", callUnitId.ToString()), new RestParams("custom", custom));
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task StatusPatchAsync(int unitId, UnitStatus unitStatus)
    {
        try
        {
            // The unit id goes into the path and the status goes by its enum name.
            var result = await _restService.ExecuteAsync($"status/{unitId}", Method.Patch, new RestParams("unitStatus", unitStatus.ToString()));
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task StatusSpeakpromptPatchAsync(int unitId)
    {
        try
        {
            var result = await _restService.ExecuteAsync($"status/speakprompt/{unitId}", Method.Patch);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// This method and the next three unit methods share one shape: a POST with the unit id in the
    /// path and no parameters.
    /// </summary>
    public async Task UnitAbortPostAsync(int unitId)
    {
        try
        {
            var result = await _restService.ExecuteAsync($"unit/abort/{unitId}", Method.Post);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task UnitNodoctorPostAsync(int unitId)
    {
        try
        {
            var result = await _restService.ExecuteAsync($"unit/nodoctor/{unitId}", Method.Post);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task UnitRepeatDispatchPostAsync(int unitId)
    {
        try
        {
            var result = await _restService.ExecuteAsync($"unit/repeatdispatch/{unitId}", Method.Post);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task UnitResetPostAsync(int unitId)
    {
        try
        {
            var result = await _restService.ExecuteAsync($"unit/reset/{unitId}", Method.Post);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task WorkplaceDeleteAsync()
    {
        try
        {
            // DELETE on workplace with no number, unlike WorkplaceKickDeleteAsync, which puts the
            // workplace number in the path.
            var result = await _restService.ExecuteAsync("workplace", Method.Delete);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task WorkplaceKickDeleteAsync(int workplaceNumber)
    {
        try
        {
            var result = await _restService.ExecuteAsync($"workplace/{workplaceNumber}/kick", Method.Delete);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task WorkplacePingPostAsync()
    {
        try
        {
            var result = await _restService.ExecuteAsync("workplace/ping", Method.Post);
            ProcessResult(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    public async Task<Workplace> WorkplacePostAsync(int? workplaceStatus = default)
    {
        try
        {
            // A null workplaceStatus, which is the default, is sent as an empty string rather than
            // omitted.
            var result = await _restService.ExecuteAsync<Workplace>("workplace", Method.Post, new RestParams("workplaceStatus", workplaceStatus.ToString()));
            return ProcessResult<Workplace>(result);
        }
        catch (Exception ex)
        {
            throw _logonService.HandleException(ex);
        }
    }

    /// <summary>
    /// On success, Result is cast to T. A null Result gives null for a reference type but throws
    /// when T is a value type such as int. On failure, ErrorContent wins over HttpStatusCode. For
    /// example, an empty ErrorContent with HttpStatusCode "404" throws Exception("404").
    /// </summary>
    private T ProcessResult<T>(RestResult rest)
    {
        if (rest.Successful)
        {
            return (T)rest.Result!;
        }

        if (!string.IsNullOrWhiteSpace(rest.ErrorContent))
        {
            throw new Exception(rest.ErrorContent);
        }

        if (!string.IsNullOrWhiteSpace(rest.HttpStatusCode))
        {
            throw new Exception(rest.HttpStatusCode);
        }

        // Reached only when the request failed and both text fields are null, empty or whitespace.
        throw new InvalidOperationException("Request failed with empty ErrorContent and HttpStatusCode");
    }

    /// <summary>
    /// Uses the same failure order as the generic overload, for calls that expect no payload. A
    /// successful result's content is ignored.
    /// </summary>
    private void ProcessResult(RestResult rest)
    {
        if (rest.Successful)
        {
            return;
        }

        if (!string.IsNullOrWhiteSpace(rest.ErrorContent))
        {
            throw new Exception(rest.ErrorContent);
        }

        if (!string.IsNullOrWhiteSpace(rest.HttpStatusCode))
        {
            throw new Exception(rest.HttpStatusCode);
        }

        throw new InvalidOperationException("Request not successful and ErrorContent is null");
    }

    /// <summary>
    /// Set once in the constructor, and every catch block sends its exception through it.
    /// </summary>
    private readonly LogonService _logonService;
    /// <summary>
    /// Configured by Initialize and PatchHeader, and every request goes through it.
    /// </summary>
    private readonly IRestService _restService;
}
