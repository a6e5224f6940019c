// Stand-in for the game's realm server of a running session (not available here): the REST routes
// under /api that 002's RealmBridge calls. A request belongs to the session its token's user joined
// on the logon side; every change is pushed to that session on /hubs/session. No simulation runs:
// units and callers only do what a request tells them, and test/mission puts a call on the line.
using com.SIMDispatcher.Shared.Extensions;
using com.SIMDispatcher.Shared.Models;
using Microsoft.AspNetCore.Mvc;
using static SIMDispatcher.Server.StubServer;

namespace SIMDispatcher.Server;

public static class RealmApi
{
    public static void Map(WebApplication app, string host)
    {
        var store = app.Services.GetRequiredService<Store>();
        var push = app.Services.GetRequiredService<Push>();
        var api = app.MapGroup("/api").RequireHost(host);

        (User Me, Session Session, Realm Realm) Joined(HttpContext ctx)
        {
            var me = Me(ctx);
            var session = store.Sessions.FirstOrDefault(s => s.Id == me.CurrentSessionId) ?? throw Forbidden(Errorcode.NoSessionJoined);
            return (me, session, store.Realms[session.Id]);
        }

        Workplace MyWorkplace(HttpContext ctx)
        {
            var (me, _, realm) = Joined(ctx);
            return Found(realm.Workplaces.FirstOrDefault(w => w.UserId == me.Id), Errorcode.MyWorkplaceNotFound);
        }

        // The game content of a session is what was posted for its commandcenter on the logon side.
        List<Unit> Units(Session session) => store.Units.Where(u => u.CommandcenterId == session.CommandcenterId).ToList();

        SessionSyncUnitdetails Details(Session session, int unitId) => Found(store.Unitdetails(session, unitId));

        Task UnitDetailsAsync(int sessionId, SessionSyncUnitdetails d) => push.ToSessionAsync(sessionId, "Push_UnitDetails", d.UnitId, d.Status, d.NoticeToMove, d.SpeakRequest, d.NoticeToSpeak);

        Operation Operation(Realm realm, int operationId) => Found(realm.Operations.FirstOrDefault(o => o.Id == operationId));

        // The operation resources of a unit that are not finished yet.
        IEnumerable<(Operation Operation, OperationRessource Ressource)> OpenRessources(Realm realm, int unitId) =>
            realm.Operations.SelectMany(o => o.Ressources.Where(r => r.UnitId == unitId && !r.Finished).Select(r => (o, r))).ToList();

        async Task FinishAsync(Session session, Realm realm, int unitId)
        {
            foreach (var (operation, ressource) in OpenRessources(realm, unitId))
            {
                ressource.Finished = true;
                await push.ToSessionAsync(session.Id, "Push_OperationRessource", operation.Id, ressource);
            }
        }

        async Task<int> NewOperationAsync(HttpContext ctx, string? agentName, string? callerNumber, Location? location)
        {
            var (_, session, realm) = Joined(ctx);
            var id = store.NextId("operation");
            var operation = new Operation { Id = id, Number = $"{realm.Gametime:yy}-{id:00000}", CreatedOn = realm.Gametime, AgentNameOpened = agentName, CallerNumber = callerNumber, Location = location!, State = OperationState.Created, Text = "", Messages = [], Patients = [], Ressources = [], Tasks = [] };
            realm.Operations.Add(operation);
            await push.ToSessionAsync(session.Id, "Push_Operation", operation);
            return id;
        }

        async Task MessageAsync(int sessionId, Realm realm, Operation operation, OperationMessageCategory category, string text)
        {
            var message = new OperationMessage { CreatedOn = realm.Gametime, Category = category, Text = text };
            operation.Messages.Insert(0, message);
            await push.ToSessionAsync(sessionId, "Push_OperationMessage", operation.Id, message);
        }

        // Game.
        api.MapGet("game/content", (HttpContext ctx) =>
        {
            var (_, session, _) = Joined(ctx);
            var id = session.CommandcenterId;
            return new GameContent
            {
                Commandcenter = Found(store.Commandcenters.FirstOrDefault(c => c.Id == id)), Keywords = store.Keywords.Where(x => x.CommandcenterId == id).ToList(), Pois = store.Pois.Where(x => x.CommandcenterId == id).ToList(),
                Radiogroups = store.Radiogroups.Where(x => x.CommandcenterId == id).ToList(), Statuspages = store.Statuspages.Where(x => x.CommandcenterId == id).ToList(), Units = Units(session),
                PhoneBookEntries = store.Pois.Where(x => x.CommandcenterId == id).Select(x => PhoneBookEntry.CreateInstance($"0800 {x.Id:000000}", x.Name, poiId: x.Id)).ToList()
            };
        });
        api.MapGet("game/sync", (HttpContext ctx) =>
        {
            var (_, session, realm) = Joined(ctx);
            return new GameSync
            {
                Gametime = realm.Gametime, Gamespeed = realm.Gamespeed, ReduceMissionload = realm.ReduceMissionload, Workplaces = realm.Workplaces, Operations = realm.Operations,
                IncomingCalls = realm.IncomingCalls, Unitdetails = Units(session).Select(u => Details(session, u.Id)).ToList()
            };
        });
        api.MapGet("game/debug", (HttpContext ctx) =>
        {
            var (_, session, realm) = Joined(ctx);
            return new GameDebug { Units = Units(session).Select(u => new GameDebug.GameDebugUnit { Name = u.Callsign, Status = Details(session, u.Id).Status.ToString(), State = "" }).ToList(), Missions = [] };
        });
        api.MapPost("game", async (HttpContext ctx, int? gamespeed, SessionAccess? sessionAccess, int? reduceMissionload) =>
        {
            var (_, session, realm) = Joined(ctx);
            if (gamespeed != null)
            {
                realm.SetGamespeed(gamespeed.Value);
                await push.ToSessionAsync(session.Id, "Push_Gamespeed", realm.Gamespeed);
                await push.ToSessionAsync(session.Id, "Push_Gametime", realm.Gametime);
            }

            if (reduceMissionload != null)
            {
                realm.ReduceMissionload = reduceMissionload.Value;
                await push.ToSessionAsync(session.Id, "Push_ReduceMissionload", realm.ReduceMissionload);
            }

            if (sessionAccess != null)
            {
                session.Access = sessionAccess.Value;
                await push.ToSessionAsync(session.Id, "Push_Access", session.Access);
                await push.SessionAsync(store, session);
            }
        });
        // The address comes as a JSON body on a GET; the answer is its district's coordinates. Needs
        // no session: the admin window geocodes too.
        api.MapGet("geocoding", async (HttpContext ctx, string? houseNumber, string? searchFormat) =>
        {
            var address = await ctx.Request.ReadFromJsonAsync<Address>() ?? throw BadRequest(Errorcode.RequestIncomplete);
            return new[] { address.DistrictLat, address.DistrictLng };
        });

        // Workplaces: one per user and session, numbered from 1.
        api.MapPost("workplace", async (HttpContext ctx, string? workplaceStatus) =>
        {
            var (me, session, realm) = Joined(ctx);
            int? status = int.TryParse(workplaceStatus, out var value) ? value : null;
            var workplace = realm.Workplaces.FirstOrDefault(w => w.UserId == me.Id);
            if (workplace == null)
            {
                workplace = new Workplace
                {
                    Number = Enumerable.Range(1, realm.Workplaces.Count + 1).First(n => realm.Workplaces.All(w => w.Number != n)), UserId = me.Id, UserRank = me.Rank, UserFirstName = me.FirstName ?? "", UserLastName = me.LastName ?? "",
                    UserShortname = $"{me.FirstName?[..1]}{me.LastName?[..1]}".ToUpperInvariant(), Username = me.Username, Status = status ?? 1, LastPingUtcOn = DateTime.UtcNow, IsJustJoined = true
                };
                realm.Workplaces.Add(workplace);
                await push.ToSessionAsync(session.Id, "Push_Workplace", workplace);
            }
            else if (status != null)
            {
                workplace.Status = status.Value;
                await push.ToSessionAsync(session.Id, "Push_WorkplaceStatus", workplace.Number, workplace.Status);
            }

            return workplace;
        });
        api.MapPost("workplace/ping", (HttpContext ctx) => MyWorkplace(ctx).LastPingUtcOn = DateTime.UtcNow);
        // A workplace that is already gone (kicked) is no error, so the client can still leave.
        api.MapDelete("workplace", async (HttpContext ctx) =>
        {
            var (me, session, realm) = Joined(ctx);
            var workplace = realm.Workplaces.FirstOrDefault(w => w.UserId == me.Id);
            if (workplace == null)
            {
                return;
            }
            realm.Workplaces.Remove(workplace);
            await push.ToSessionAsync(session.Id, "Push_WorkplaceDelete", workplace.Number, false, false);
        });
        // Only the session's creator may kick.
        api.MapDelete("workplace/{workplaceNumber:int}/kick", async (HttpContext ctx, int workplaceNumber) =>
        {
            var (me, session, realm) = Joined(ctx);
            RefuseIf(session.CreatedByUserId != me.Id, Forbidden());
            realm.Workplaces.Remove(Found(realm.Workplaces.FirstOrDefault(w => w.Number == workplaceNumber)));
            await push.ToSessionAsync(session.Id, "Push_WorkplaceDelete", workplaceNumber, true, false);
        });

        // Phone. An accepted call is bound to the caller's workplace and stays so while on hold;
        // hold toggles, as the client's HoldCall is the only way back from hold.
        api.MapPost("incomingcall/accept/{incomingCallId:int}", async (HttpContext ctx, int incomingCallId) =>
        {
            var (_, session, realm) = Joined(ctx);
            var workplace = MyWorkplace(ctx);
            var call = Found(realm.IncomingCalls.FirstOrDefault(c => c.Id == incomingCallId), Errorcode.IncomingCallNotFound);
            RefuseIf(call.WorkplaceConnectedNumber != 0 && call.WorkplaceConnectedNumber != workplace.Number, BadRequest(Errorcode.IncomingCallBindToOtherWorkplace));
            RefuseIf(call.State is not (CallState.Ring or CallState.Hold), BadRequest(Errorcode.IncomingCallInWrongState));
            (call.State, call.WorkplaceConnectedNumber, call.CallAcceptOn) = (CallState.Accept, workplace.Number, realm.Gametime);
            await push.ToSessionAsync(session.Id, "Push_IncomingCall", call);
        });
        api.MapPost("incomingcall/hold", async (HttpContext ctx) =>
        {
            var (_, session, realm) = Joined(ctx);
            var number = MyWorkplace(ctx).Number;
            var call = Found(realm.IncomingCalls.FirstOrDefault(c => c.WorkplaceConnectedNumber == number), Errorcode.IncomingCallNotFound);
            (call.State, call.WasOnHold) = (call.State == CallState.Hold ? CallState.Accept : CallState.Hold, true);
            await push.ToSessionAsync(session.Id, "Push_IncomingCall", call);
        });
        api.MapPost("incomingcall/disconnect", async (HttpContext ctx) =>
        {
            var (_, session, realm) = Joined(ctx);
            var number = MyWorkplace(ctx).Number;
            var call = Found(realm.IncomingCalls.FirstOrDefault(c => c.WorkplaceConnectedNumber == number), Errorcode.IncomingCallNotFound);
            realm.IncomingCalls.Remove(call);
            await push.ToSessionAsync(session.Id, "Push_IncomingCallDelete", call.Id);
        });
        // Nobody answers an outgoing call; it rings until hung up.
        api.MapPost("outgoingcall/dial", async (HttpContext ctx, string? number) =>
        {
            var (_, session, realm) = Joined(ctx);
            var workplace = MyWorkplace(ctx);
            realm.OutgoingCalls.RemoveAll(c => c.WorkplaceConnectedNumber == workplace.Number);
            var call = new OutgoingCall { Id = store.NextId("outgoingcall"), CallerNumber = number ?? "", WorkplaceConnectedNumber = workplace.Number, State = CallState.Ring, Dialogs = [], TextOnAccept = "" };
            realm.OutgoingCalls.Add(call);
            await push.ToSessionAsync(session.Id, "Push_OutgoingCall", call);
            return call;
        });
        api.MapDelete("outgoingcall", async (HttpContext ctx) =>
        {
            var (_, session, realm) = Joined(ctx);
            var workplace = MyWorkplace(ctx);
            Found(realm.OutgoingCalls.FirstOrDefault(c => c.WorkplaceConnectedNumber == workplace.Number));
            realm.OutgoingCalls.RemoveAll(c => c.WorkplaceConnectedNumber == workplace.Number);
            await push.ToSessionAsync(session.Id, "Push_OutgoingCallDelete", workplace.Number);
        });

        // Operations.
        api.MapPost("operation", (HttpContext ctx, string? agentName, string? callerNumber) => NewOperationAsync(ctx, agentName, callerNumber, null));
        api.MapPost("operation/withlocation", (HttpContext ctx, string? agentName, string? callerNumber, [FromBody] Location location) => NewOperationAsync(ctx, agentName, callerNumber, location));
        // The posted operation replaces the stored one; its number, creation time, resources and
        // messages stay the server's. The tasks of its keywords that it doesn't list yet are added.
        api.MapPatch("operation", async (HttpContext ctx, [FromBody] Operation operation) =>
        {
            var (_, session, realm) = Joined(ctx);
            var old = Operation(realm, operation.Id);
            (operation.Number, operation.CreatedOn, operation.Ressources, operation.Messages) = (old.Number, old.CreatedOn, old.Ressources, old.Messages);
            operation.Patients ??= [];
            operation.Tasks ??= [];
            foreach (var task in operation.Keywords.SelectMany(k => store.Keywords.FirstOrDefault(x => x.Id == k?.Id && x.CommandcenterId == session.CommandcenterId)?.Tasks ?? []))
            {
                if (operation.Tasks.All(t => t.Text != task.Text))
                {
                    operation.Tasks.Add(new OperationTask { Text = task.Text, IsRequired = task.IsRequired });
                }
            }
            realm.Operations[realm.Operations.IndexOf(old)] = operation;
            await push.ToSessionAsync(session.Id, "Push_Operation", operation);
        });
        api.MapPost("operation/{operationId:int}/dispatch", async (HttpContext ctx, int operationId, string? agentName, [FromBody] int[] unitIds) =>
        {
            var (_, session, realm) = Joined(ctx);
            var operation = Operation(realm, operationId);
            (operation.State, operation.DispatchedOn, operation.AgentNameDispatched) = (OperationState.Dispatched, realm.Gametime, agentName);
            await push.ToSessionAsync(session.Id, "Push_Operation", operation);
            foreach (var unitId in unitIds.Distinct())
            {
                var details = Details(session, unitId);
                if (!operation.Ressources.Any(r => r.UnitId == unitId && !r.Finished))
                {
                    var ressource = new OperationRessource { Id = store.NextId("operationressource"), UnitId = unitId, UnitStatus = details.Status, TimeDispatch = realm.Gametime };
                    operation.Ressources.Add(ressource);
                    await push.ToSessionAsync(session.Id, "Push_OperationRessource", operation.Id, ressource);
                }

                (details.DispatchCounter, details.LastDispatchOn) = (details.DispatchCounter + 1, realm.Gametime);
                await UnitDetailsAsync(session.Id, details);
                await push.ToSessionAsync(session.Id, "Push_UnitDispatchCounter", unitId, details.DispatchCounter, details.LastDispatchOn);
            }
        });
        api.MapPost("operation/{operationId:int}/message", async (HttpContext ctx, int operationId, string? text) =>
        {
            var (_, session, realm) = Joined(ctx);
            await MessageAsync(session.Id, realm, Operation(realm, operationId), OperationMessageCategory.Text, text ?? "");
        });
        api.MapPost("operation/{operationId:int}/sendsupporter", async (HttpContext ctx, int operationId, string? supporter) =>
        {
            var (_, session, realm) = Joined(ctx);
            var text = supporter switch { "police" => "Polizei", "roadservice" => "Pannendienst", "energyprovider" => "Energieversorger", _ => throw BadRequest(Errorcode.RequestIncomplete) };
            await MessageAsync(session.Id, realm, Operation(realm, operationId), OperationMessageCategory.System, text + " verständigt");
        });
        api.MapPost("operation/{operationId:int}/close", async (HttpContext ctx, int operationId) =>
        {
            var (_, session, realm) = Joined(ctx);
            var operation = Operation(realm, operationId);
            operation.State = OperationState.Closed;
            operation.Ressources.ToList().ForEach(r => r.Finished = true);
            await push.ToSessionAsync(session.Id, "Push_Operation", operation);
        });

        // Radio and unit status.
        api.MapPost("radiogroup/{radiogroupId:int}", async (HttpContext ctx, int radiogroupId, RadiogroupTextCommandcenter radiogroupText, string? callUnitId, string? custom) =>
        {
            var (_, session, _) = Joined(ctx);
            var radiogroup = Found(store.Radiogroups.FirstOrDefault(g => g.Id == radiogroupId && g.CommandcenterId == session.CommandcenterId), Errorcode.RadiogroupNotFound);
            var unit = Units(session).FirstOrDefault(u => u.Id.ToString() == callUnitId);
            var text = string.IsNullOrWhiteSpace(custom) ? radiogroupText.GetDisplayDescription("de-DE") : custom;
            await push.ToSessionAsync(session.Id, "Push_RadiogroupBroadcast", new RadiogroupBroadcast
            {
                RadiogroupId = radiogroup.Id, FromWorkplaceNumber = MyWorkplace(ctx).Number, FromText = radiogroup.CommandcenterCallsign ?? "", Text = unit == null ? text : $"{unit.CallsignVerbal}: {text}"
            });
        });
        api.MapPatch("status/{unitId:int}", async (HttpContext ctx, int unitId, UnitStatus unitStatus) =>
        {
            var (_, session, realm) = Joined(ctx);
            var details = Details(session, unitId);
            details.Status = unitStatus;
            OpenRessources(realm, unitId).ToList().ForEach(x => x.Ressource.UnitStatus = unitStatus);
            await UnitDetailsAsync(session.Id, details);
        });
        api.MapPatch("status/speakprompt/{unitId:int}", async (HttpContext ctx, int unitId) =>
        {
            var (_, session, _) = Joined(ctx);
            var details = Details(session, unitId);
            (details.NoticeToSpeak, details.SpeakRequest) = (true, false);
            await UnitDetailsAsync(session.Id, details);
        });
        api.MapPost("unit/abort/{unitId:int}", async (HttpContext ctx, int unitId) =>
        {
            var (_, session, realm) = Joined(ctx);
            var details = Details(session, unitId);
            details.NoticeToMove = false;
            await FinishAsync(session, realm, unitId);
            await UnitDetailsAsync(session.Id, details);
        });
        api.MapPost("unit/nodoctor/{unitId:int}", (HttpContext ctx, int unitId) =>
        {
            var (_, session, _) = Joined(ctx);
            Details(session, unitId);
        });
        api.MapPost("unit/repeatdispatch/{unitId:int}", async (HttpContext ctx, int unitId) =>
        {
            var (_, session, realm) = Joined(ctx);
            var details = Details(session, unitId);
            (details.DispatchCounter, details.LastDispatchOn) = (details.DispatchCounter + 1, realm.Gametime);
            await push.ToSessionAsync(session.Id, "Push_UnitDispatchCounter", unitId, details.DispatchCounter, details.LastDispatchOn);
        });
        api.MapPost("unit/reset/{unitId:int}", async (HttpContext ctx, int unitId) =>
        {
            var (_, session, realm) = Joined(ctx);
            realm.Unitdetails.Remove(unitId);
            await FinishAsync(session, realm, unitId);
            await UnitDetailsAsync(session.Id, Details(session, unitId));
        });

        // Test and control routes.
        api.MapPost("test/mission", async (HttpContext ctx, int missionId) =>
        {
            var (_, session, realm) = Joined(ctx);
            var id = store.NextId("incomingcall");
            var poi = store.Pois.FirstOrDefault(p => p.CommandcenterId == session.CommandcenterId);
            var call = new IncomingCall
            {
                Id = id, CallerNumber = $"0555 {id:000000}", State = CallState.Ring, Line = IncomingCallLine.Emergency, Dialogs = [], ParticipantFirstName = "Test",
                ParticipantLastName = $"Mission {missionId}", ParticipantLocation = poi == null ? null! : new Location(poi)
            };
            realm.IncomingCalls.Add(call);
            await push.ToSessionAsync(session.Id, "Push_IncomingCall", call);
        });
        api.MapPost("test/clear", async (HttpContext ctx) =>
        {
            var (_, session, realm) = Joined(ctx);
            foreach (var call in realm.IncomingCalls)
            {
                await push.ToSessionAsync(session.Id, "Push_IncomingCallDelete", call.Id);
            }

            foreach (var operation in realm.Operations)
            {
                await push.ToSessionAsync(session.Id, "Push_OperationDelete", operation.Id);
            }

            realm.IncomingCalls.Clear();
            realm.Operations.Clear();
        });
        api.MapPost("test/radiocheck", async (HttpContext ctx) =>
        {
            var (_, session, _) = Joined(ctx);
            foreach (var unit in Units(session))
            {
                await push.ToSessionAsync(session.Id, "Push_RadiogroupBroadcast", new RadiogroupBroadcast { RadiogroupId = unit.RadiogroupId, FromUnitId = unit.Id, FromText = unit.Callsign, Text = "Funkprobe" });
            }
        });
        // Realm control of the backend: accepted from developers, nothing is shut down here.
        api.MapPost("shutdown", (HttpContext ctx, DateTime? utcTime) => RequireDeveloper(Me(ctx)));
    }
}
