/*
 * Declares the asynchronous calls of a second bridge object for game setup, incoming and outgoing
 * calls, operations, radio and unit status, workplaces, geocoding, game state reads, shutdown and
 * tests. Initialize with a base URL and PatchHeader with a key and value are its only synchronous
 * members. All reads return nullable results, while both operation-creating posts return a plain
 * int.
 */
using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Shared.Implementations
{
    public interface IRealmBridge
    {
        /// <summary>
        /// All three arguments are nullable and default to null, so GamePostAsync() passes none of
        /// them.
        /// </summary>
        Task GamePostAsync(int? gamespeed = null, SessionAccess? access = null, int? reduceMissionload = null);
        Task IncomingCallAcceptPostAsync(int incomingCallId);
        Task IncomingCallDisconnectPostAsync();
        Task OutgoingCallDisconnectPostAsync();
        Task IncomingCallHoldPostAsync();
        Task<OutgoingCall?> OutgoingCallDialPostAsync(string number);
        Task OperationClosePostAsync(int operationId);
        Task OperationDispatchPostAsync(int operationId, List<int> unitIds, string agentName);
        Task OperationMessagePostAsync(int operationId, string text);
        Task OperationPatchAsync(Operation operation);
        /// <summary>
        /// callUnitId and custom are nullable types but default to 0 and an empty string, so an
        /// omitted argument arrives as those values, not as null.
        /// </summary>
        Task RadiogroupPostAsync(int radiogroupId, RadiogroupTextCommandcenter radiogroupText, int? callUnitId = 0, string? custom = "");
        Task StatusPatchAsync(int unitId, UnitStatus unitStatus);
        Task StatusSpeakpromptPatchAsync(int unitId);
        Task UnitAbortPostAsync(int unitId);
        Task UnitNodoctorPostAsync(int unitId);
        Task UnitRepeatDispatchPostAsync(int unitId);
        Task UnitResetPostAsync(int unitId);
        Task WorkplaceDeleteAsync();
        Task WorkplaceKickDeleteAsync(int workplaceNumber);
        Task WorkplacePingPostAsync();
        Task<double[]?> GeocodingGetAsync(Address address, string houseNumber = "", string searchFormat = "");
        Task<GameContent?> GameContentGetAsync();
        Task<GameSync?> GameSyncGetAsync();
        Task<GameDebug?> GameDebugGetAsync();
        Task<int> OperationPostAsync(string agentName, string callerNumber = "");
        Task OperationSendSupporterPostAsync(int operationId, string supporter);
        Task<int> OperationWithLocationPostAsync(string agentName, Location location, string callerNumber);
        Task<Workplace?> WorkplacePostAsync(int? workplaceStatus = default);
        void Initialize(string baseUrl);
        void PatchHeader(string key, string value);
        Task ShutdownPostAsync(DateTime? utcTime);
        Task TestClearPostAsync();
        Task TestRadioCheckAsync();
        Task TestMissionAsync(int missionId);
    }
}
