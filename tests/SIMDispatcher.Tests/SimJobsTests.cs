/*
 * Drives a session's simulation jobs end to end through ServerFixture and the realm and hub
 * clients. Each test opens a session, sometimes has a second player join it, and claims a
 * workplace. It then creates a wait for a named hub push with ServerFixture.Next, makes the call
 * that should cause the push, and awaits the wait afterwards; some waits take a filter that skips
 * earlier pushes of the same name. The results are checked against the pushed arguments and again
 * against the state read back through GameSyncGetAsync, GameContentGetAsync or the session lookup.
 */
using com.SIMDispatcher.Shared.Models;

namespace SIMDispatcher.Tests;

/// <summary>
/// The simulation jobs of 001 (ViewModels/Sim, RealmService, SimWindows) whose server chain
/// ServerJobsTests does not cover, called through RealmBridge and the session hub with the methods
/// and argument forms the view models use, against the stand-in of the realm server.
/// </summary>
public class SimJobsTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    /// <summary>
    /// The argument types of Push_WorkplaceDelete are a workplace number and two flags. The tests
    /// expect the first flag to be false when a player leaves and true when a player is kicked.
    /// </summary>
    private static readonly Type[] WorkplaceDelete = [typeof(int), typeof(bool), typeof(bool)];
    /// <summary>
    /// The argument types of Push_UnitDetails are unit id, status and three flags. The waits filter
    /// on the fifth argument, which is true after the speak prompt and false after a reset.
    /// </summary>
    private static readonly Type[] UnitDetails = [typeof(int), typeof(UnitStatus), typeof(bool), typeof(bool), typeof(bool)];

    [Fact]
    public async Task Leave_FreesTheWorkplaceForTheOthersAndLeavesTheSession()
    {
        await using var host = await server.OpenSessionAsync();
        await using var guest = await server.JoinSessionAsync(host);
        var seat = (await host.Realm.WorkplacePostAsync(1))!;
        // Both players ask for status 1 and each gets its own workplace; the delete push must
        // carry the guest's number.
        var left = (await guest.Realm.WorkplacePostAsync(1))!;
        // The wait is on the host's hub because the guest's departure is pushed to the players who
        // stay.
        var gone = ServerFixture.Next(host.Hub, "Push_WorkplaceDelete", WorkplaceDelete);

        // OverviewViewModel.CloseAllWindowsAsync.
        await guest.Realm.WorkplaceDeleteAsync();
        await guest.Logon.Bridge.SessionLeavePostAsync();

        Assert.Equal([left.Number, false, false], await gone);
        // Afterwards only the host's workplace remains, and the session counts one player.
        Assert.Equal(seat.Number, Assert.Single((await host.Realm.GameSyncGetAsync())!.Workplaces).Number);
        Assert.Equal(1, (await host.Logon.Bridge.SessionGetAsync(host.Session.Id))!.CurrentPlayers);
    }

    [Fact]
    public async Task Workplaces_DndIsPushedAndTheKickedOneIsOutAndItsPingEndsTheSession()
    {
        await using var host = await server.OpenSessionAsync();
        await using var guest = await server.JoinSessionAsync(host);
        await host.Realm.WorkplacePostAsync(1);
        var number = (await guest.Realm.WorkplacePostAsync(1))!.Number;

        // OverviewViewModel.Dnd (status 1 → 2).
        var busy = ServerFixture.Next(host.Hub, "Push_WorkplaceStatus", [typeof(int), typeof(int)]);
        // Posting status 2 changes the guest's existing workplace instead of adding one, and the
        // host receives the change as Push_WorkplaceStatus.
        await guest.Realm.WorkplacePostAsync(2);
        Assert.Equal([number, 2], await busy);

        // OverviewViewModel.KickUser; the kicked client's RealmService raises SessionClosed for its
        // own number, and its ping fails with a code TmPing_DoWork takes as "session ended".
        var kicked = ServerFixture.Next(guest.Hub, "Push_WorkplaceDelete", WorkplaceDelete);
        // The wait is on the guest's own hub, so the kicked player receives its own removal, with
        // the first flag set to true.
        await host.Realm.WorkplaceKickDeleteAsync(number);
        Assert.Equal([number, true, false], await kicked);
        var ping = await Assert.ThrowsAsync<ClientError>(() => guest.Realm.WorkplacePingPostAsync());
        Assert.Equal(Errorcode.MyWorkplaceNotFound, ping.Code);

        // OverviewViewModel.CloseAllWindowsAsync then still leaves the session.
        await guest.Realm.WorkplaceDeleteAsync();
        // The preceding delete of an already kicked workplace must not throw, and leaving then
        // brings the player count back to 1.
        await guest.Logon.Bridge.SessionLeavePostAsync();
        Assert.Equal(1, (await host.Logon.Bridge.SessionGetAsync(host.Session.Id))!.CurrentPlayers);
    }

    [Fact]
    public async Task Phone_AcceptedCallIsHeldTakenBackAndHungUp()
    {
        await using var player = await server.OpenSessionAsync();
        var (realm, hub) = (player.Realm, player.Hub);
        var number = (await realm.WorkplacePostAsync(1))!.Number;
        var ringing = ServerFixture.Next(hub, "Push_IncomingCall", [typeof(IncomingCall)]);
        await realm.TestMissionAsync(1);
        var ring = (IncomingCall)(await ringing)[0]!;
        // A call from a test mission arrives ringing, with no workplace connected (0) until it is
        // accepted.
        Assert.Equal((CallState.Ring, 0), (ring.State, ring.WorkplaceConnectedNumber));
        var id = ring.Id;
        await realm.IncomingCallAcceptPostAsync(id);

        // PhoneViewModel.HoldCall twice (hold, then back; the call stays the active one), EndCall.
        var held = ServerFixture.Next(hub, "Push_IncomingCall", [typeof(IncomingCall)], a => ((IncomingCall)a[0]!).State == CallState.Hold);
        // The wait created just before this call only matches a push in the Hold state, which
        // skips any other push of this call.
        await realm.IncomingCallHoldPostAsync();
        Assert.Equal(id, ((IncomingCall)(await held)[0]!).Id);
        // Taking the call back uses the same hold endpoint, and the filter requires both WasOnHold
        // and Accept so that the earlier hold push cannot match.
        var back = ServerFixture.Next(hub, "Push_IncomingCall", [typeof(IncomingCall)], a => ((IncomingCall)a[0]!).WasOnHold && ((IncomingCall)a[0]!).State == CallState.Accept);
        await realm.IncomingCallHoldPostAsync();
        Assert.Equal(number, ((IncomingCall)(await back)[0]!).WorkplaceConnectedNumber);
        var deleted = ServerFixture.Next(hub, "Push_IncomingCallDelete", [typeof(int)]);
        await realm.IncomingCallDisconnectPostAsync();

        // Hanging up pushes the call id as Push_IncomingCallDelete, and the sync then lists no
        // incoming calls.
        Assert.Equal(id, (await deleted)[0]);
        Assert.Empty((await realm.GameSyncGetAsync())!.IncomingCalls);
    }

    [Fact]
    public async Task Phone_OutgoingCallIsPushedToMyWorkplaceAndHungUp()
    {
        await using var player = await server.OpenSessionAsync();
        var number = (await player.Realm.WorkplacePostAsync(1))!.Number;
        var dialled = ServerFixture.Next(player.Hub, "Push_OutgoingCall", [typeof(OutgoingCall)]);

        // OperationViewModel.DialBack / the phone book's double-click, then PhoneViewModel.EndCall.
        var call = (await player.Realm.OutgoingCallDialPostAsync("0555 4711"))!;
        // The dial response and the push both carry the dialling workplace's number, and the push
        // reports the new call as still ringing.
        var pushed = (OutgoingCall)(await dialled)[0]!;
        // Unlike Push_IncomingCallDelete, this delete push carries the workplace number, not the
        // call id.
        var ended = ServerFixture.Next(player.Hub, "Push_OutgoingCallDelete", [typeof(int)]);
        await player.Realm.OutgoingCallDisconnectPostAsync();

        Assert.Equal(("0555 4711", number), (call.CallerNumber, call.WorkplaceConnectedNumber));
        Assert.Equal((call.Id, number, CallState.Ring), (pushed.Id, pushed.WorkplaceConnectedNumber, pushed.State));
        // RealmService compares it with OutgoingCallActive.WorkplaceConnectedNumber.
        Assert.Equal(number, (await ended)[0]);
    }

    [Fact]
    public async Task PhoneBookListsThePois_KeywordTasksReachTheSavedOperationAndStayDone()
    {
        await using var player = await server.OpenSessionAsync();
        var keyword = Assert.Single((await player.Logon.Bridge.KeywordGetAsync(player.CommandcenterId))!);
        keyword.Tasks = [new KeywordTask { Text = "Polizei verständigen", IsRequired = true }];
        // The commandcenter's single keyword gets one required task and is saved before the realm
        // content is read, so the content's keyword list includes that task.
        await player.Logon.Bridge.KeywordPostAsync(player.CommandcenterId, keyword.Id, keyword);
        var realm = player.Realm;
        var workplace = (await realm.WorkplacePostAsync(1))!;
        var content = await realm.GameContentGetAsync();

        // RealmService.PhoneBookEntries, which PhoneViewModel lists and dials.
        var entry = Assert.Single(content.PhoneBookEntries);
        // The only phone book entry is the session's POI, listed by its name.
        Assert.Equal(("Rettungswache 1", player.PoiId), (entry.Name, entry.PoiId));

        // OperationViewModel: a keyword is set and saved; the task grid's double-click marks the
        // task done and saves again.
        var created = ServerFixture.Next(player.Hub, "Push_Operation", [typeof(Operation)]);
        await realm.OperationPostAsync(workplace.UserShortname, "0555 1234");
        var operation = (Operation)(await created)[0]!;
        // The keyword from the realm content is set on the pushed operation, and the whole
        // operation is then patched back.
        operation.Keyword1 = content.Keywords.Single();
        // The filter waits for a non-empty task list, because the patch that sets the keyword is
        // expected to copy the keyword's tasks into the operation.
        var listed = ServerFixture.Next(player.Hub, "Push_Operation", [typeof(Operation)], a => ((Operation)a[0]!).Tasks.Count > 0);
        await realm.OperationPatchAsync(operation);
        operation = (Operation)(await listed)[0]!;
        var task = Assert.Single(operation.Tasks);
        // The copied task keeps its text and required flag and starts out not done.
        Assert.Equal(("Polizei verständigen", true, (DateTime?)null), (task.Text, task.IsRequired, task.DoneOn));
        // The operation from the latest push is changed and patched whole, so DoneOn is sent along
        // with the rest of it.
        task.DoneOn = new DateTime(2024, 5, 1, 8, 30, 0);
        var done = ServerFixture.Next(player.Hub, "Push_Operation", [typeof(Operation)], a => ((Operation)a[0]!).Tasks.Any(t => t.DoneOn != null));
        await realm.OperationPatchAsync(operation);

        // The next push still carries the same DoneOn, so saving the operation again does not
        // reset the done task.
        Assert.Equal(task.DoneOn, Assert.Single(((Operation)(await done)[0]!).Tasks).DoneOn);
    }

    [Fact]
    public async Task Phone_CallerDialogsReportNoDoctorAndSendSupporters()
    {
        await using var player = await server.OpenSessionAsync();
        var realm = player.Realm;
        var workplace = (await realm.WorkplacePostAsync(1))!;
        // The returned id of the new operation is the target of the supporter requests.
        var id = await realm.OperationPostAsync(workplace.UserShortname, "0555 1234");

        // PhoneViewModel.Talk: NoDoctorAvailable, then the three supporter requests for the
        // operation picked in OperationSelectionWindow.
        await realm.UnitNodoctorPostAsync(player.UnitId);
        // The no-doctor report is only checked to complete without an error. Each supporter
        // request must push a message carrying the operation id, and the sync must afterwards show
        // three messages.
        foreach (var supporter in new[] { "police", "roadservice", "energyprovider" })
        {
            // A new wait is created in each iteration, before that iteration's request, so each
            // request is matched to its own push.
            var message = ServerFixture.Next(player.Hub, "Push_OperationMessage", [typeof(int), typeof(OperationMessage)]);
            await realm.OperationSendSupporterPostAsync(id, supporter);
            Assert.Equal(id, (await message)[0]);
        }

        Assert.Equal(3, Assert.Single((await realm.GameSyncGetAsync())!.Operations).Messages.Count);
    }

    [Fact]
    public async Task Operation_FromTheCallersLocationIsCreatedAndAnAddressGeocoded()
    {
        await using var player = await server.OpenSessionAsync();
        var realm = player.Realm;
        var workplace = (await realm.WorkplacePostAsync(1))!;
        var ringing = ServerFixture.Next(player.Hub, "Push_IncomingCall", [typeof(IncomingCall)]);
        await realm.TestMissionAsync(2);
        var call = (IncomingCall)(await ringing)[0]!;
        await realm.IncomingCallAcceptPostAsync(call.Id);

        // OperationViewModel.New("LocationFromCaller").
        var created = ServerFixture.Next(player.Hub, "Push_Operation", [typeof(Operation)]);
        // Creating the operation from the caller's location takes over the caller's POI, which for
        // this test mission is the session's POI.
        var id = await realm.OperationWithLocationPostAsync(workplace.UserShortname, call.ParticipantLocation, call.CallerNumber);
        var operation = (Operation)(await created)[0]!;
        // The pushed operation carries the returned id, the caller's number and the opening
        // agent's short name.
        Assert.Equal((id, call.CallerNumber, workplace.UserShortname), (operation.Id, operation.CallerNumber, operation.AgentNameOpened));
        Assert.Equal((player.PoiId, "Rettungswache 1"), (operation.Location.Poi.Id, operation.Location.Poi.Name));

        // A typed address: Location.FindBestCordsAsync through GeoService.GetCordsAsync with the
        // commandcenter's search format; index 0 is read as latitude.
        var address = new Address { Street = "Hauptstraße", DistrictName = "Mitte", DistrictLat = 51.3, DistrictLng = 9.9 };
        // The address has only a street and a district, and the geocoding result equals the
        // district coordinates.
        var format = (await realm.GameContentGetAsync())!.Commandcenter.CustomGeocodingSearchFormat;
        Assert.Equal(new[] { 51.3, 9.9 }, await realm.GeocodingGetAsync(address, "12", format!));
    }

    [Fact]
    public async Task Ressource_ActionsAfterADispatchArePushed()
    {
        await using var player = await server.OpenSessionAsync();
        var (realm, hub, unit) = (player.Realm, player.Hub, player.UnitId);
        var workplace = (await realm.WorkplacePostAsync(1))!;
        var id = await realm.OperationPostAsync(workplace.UserShortname, "");
        // Dispatching the session's single unit gives it a resource on the operation, which the
        // later pushes refer to.
        await realm.OperationDispatchPostAsync(id, [unit], workplace.UserShortname);

        // OperationViewModel.ContextMenuClickAsync "FMSJ", "FMSC", "FMSE", "Reset" (StatusViewModel
        // the same).
        var spoken = ServerFixture.Next(hub, "Push_UnitDetails", UnitDetails, a => (bool)a[4]!);
        // The wait created just before this call only matches a UnitDetails push whose fifth
        // argument is true.
        await realm.StatusSpeakpromptPatchAsync(unit);
        Assert.Equal(unit, (await spoken)[0]);
        var counter = ServerFixture.Next(hub, "Push_UnitDispatchCounter", [typeof(int), typeof(int), typeof(DateTime?)]);
        await realm.UnitRepeatDispatchPostAsync(unit);
        // Repeating the dispatch pushes a counter of 2 for the unit; only the first two arguments
        // are compared, not the time.
        Assert.Equal([unit, 2], (await counter)[..2]);
        // Aborting ends the unit's resource on the operation, and the push carries the operation
        // id and a Finished resource.
        var finished = ServerFixture.Next(hub, "Push_OperationRessource", [typeof(int), typeof(OperationRessource)], a => ((OperationRessource)a[1]!).Finished);
        await realm.UnitAbortPostAsync(unit);
        // Both reads await the same completed task, so the push's two arguments come from one
        // push.
        Assert.Equal((id, unit), ((int)(await finished)[0]!, ((OperationRessource)(await finished)[1]!).UnitId));
        var reset = ServerFixture.Next(hub, "Push_UnitDetails", UnitDetails, a => !(bool)a[4]!);
        await realm.UnitResetPostAsync(unit);
        // A reset returns the unit to OnDuty with all three flags false.
        Assert.Equal([unit, UnitStatus.OnDuty, false, false, false], await reset);
    }

    [Fact]
    public async Task Game_MissionloadAndAccessArePushedEachAlone()
    {
        await using var player = await server.OpenSessionAsync();
        await player.Realm.WorkplacePostAsync(1);
        var missionload = ServerFixture.Next(player.Hub, "Push_ReduceMissionload", [typeof(int)]);
        // Both waits are created before either call. Each call names only one argument, and each
        // expects its own push.
        var access = ServerFixture.Next(player.Hub, "Push_Access", [typeof(SessionAccess)]);

        // OverviewViewModel.ChangeMissionload and ChangeSessionAccess.
        await player.Realm.GamePostAsync(reduceMissionload: 2);
        await player.Realm.GamePostAsync(access: SessionAccess.Friends);

        Assert.Equal(2, (await missionload)[0]);
        Assert.Equal(SessionAccess.Friends, (await access)[0]);
        var sync = (await player.Realm.GameSyncGetAsync())!;
        // The later post that only sets access leaves ReduceMissionload at 2, and Gamespeed stays
        // 1.
        Assert.Equal((2, 1), (sync.ReduceMissionload, sync.Gamespeed));
    }

    [Fact]
    public async Task Debug_ListsTheUnitsAndTestClearRemovesCallsAndOperations()
    {
        await using var player = await server.OpenSessionAsync();
        var (realm, hub) = (player.Realm, player.Hub);
        var workplace = (await realm.WorkplacePostAsync(1))!;

        // DebugViewModel.Load.
        var unit = Assert.Single((await realm.GameDebugGetAsync())!.Units);
        // The debug listing gives the unit status as the enum name string.
        Assert.Equal(("RTW 1/83-1", nameof(UnitStatus.OnDuty)), (unit.Name, unit.Status));

        // OverviewViewModel.TestClearSession after a test mission and an operation.
        var ringing = ServerFixture.Next(hub, "Push_IncomingCall", [typeof(IncomingCall)]);
        // A test mission makes a call ring, and an operation is opened, so the clear has one call
        // and one operation to remove.
        await realm.TestMissionAsync(4);
        var callId = ((IncomingCall)(await ringing)[0]!).Id;
        var operationId = await realm.OperationPostAsync(workplace.UserShortname, "");
        var callGone = ServerFixture.Next(hub, "Push_IncomingCallDelete", [typeof(int)]);
        var operationGone = ServerFixture.Next(hub, "Push_OperationDelete", [typeof(int)]);
        await realm.TestClearPostAsync();

        // Clearing pushes a delete for the ringing call and one for the open operation, and the
        // sync then shows neither.
        Assert.Equal((callId, operationId), ((int)(await callGone)[0]!, (int)(await operationGone)[0]!));
        var sync = (await realm.GameSyncGetAsync())!;
        Assert.Empty(sync.IncomingCalls);
        Assert.Empty(sync.Operations);
    }
}
