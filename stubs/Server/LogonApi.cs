// Stand-in for the game's logon server (not available here): the REST routes under /api that
// 002's LogonBridge calls (accounts, friends, commandcenters and their content, sessions, backend),
// answered from the in-memory Store. Changes are pushed on /hubs/user and /hubs/broadcast.
// Purchases and licences stay in force: no route grants a licence or trial; the Developer role
// comes only from the Developers setting. Also serves the client's update file (/client/uvi.json).
using System.Text.Json;
using com.SIMDispatcher.Shared.Models;
using GARVAZA.Shared.Interfaces;
using GARVAZA.Shared.Models;
using Microsoft.AspNetCore.Mvc;
using static SIMDispatcher.Server.StubServer;

namespace SIMDispatcher.Server;

public static class LogonApi
{
    /// <summary>
    /// Settings: ClientVersion (1.0.0.0, the version the update file offers) and Developers (user
    /// names, separated by commas, that get the Developer role when they register).
    /// </summary>
    public static void Map(WebApplication app, string host)
    {
        var store = app.Services.GetRequiredService<Store>();
        var push = app.Services.GetRequiredService<Push>();
        var api = app.MapGroup("/api").RequireHost(host);
        var developers = app.Configuration.GetValue("Developers", "")!.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);

        // Written once, with System.Text.Json's defaults (PascalCase), as the client reads it.
        var clientVersion = Version.Parse(app.Configuration.GetValue("ClientVersion", "1.0.0.0")!);
        var updateFile = JsonSerializer.Serialize(new UpdateVersionInformation { AssemblyVersion = clientVersion, Title = $"SIM Dispatcher {clientVersion}" });
        app.MapGet("/client/uvi.json", () => Results.Text(updateFile, "application/json")).RequireHost(host).AllowAnonymous();
        api.MapGet("hello", () => Results.Ok()).AllowAnonymous();

        // Account and login. Passwords are compared as the client sends them (AES Base64 text
        // made with the client's key) and never decrypted.
        api.MapPost("account/register", (string? email, string? username, string? firstName, string? lastName, string? password) =>
        {
            RefuseIf(new[] { email, username, firstName, lastName, password }.Any(string.IsNullOrWhiteSpace), BadRequest(Errorcode.RequestIncomplete));
            RefuseIf(store.Users.Any(u => Same(u.Username, username)), BadRequest(Errorcode.UsernameNotAvailable));
            RefuseIf(store.Users.Any(u => Same(u.Email, email)), BadRequest(Errorcode.EmailInUse));
            // No full version, no trial (TrialUntil stays DateTime.MinValue); the special role only
            // for the names of the Developers setting.
            var user = new User
            {
                Id = store.NextId("user"), Username = username!, Email = email!, FirstName = firstName, LastName = lastName, EmailConfirmed = true, CreatedOn = DateTime.UtcNow,
                SpecialRole = developers.Any(d => Same(d, username)) ? UserSpecialRole.Developer : default
            };
            store.Users.Add(user);
            store.Passwords[user.Id] = password!;
        }).AllowAnonymous();
        // The client sends the username or the e-mail address in "email".
        api.MapPost("account/useraccesstoken", (string? email, string? password) =>
        {
            var user = store.Users.FirstOrDefault(u => Same(u.Username, email) || Same(u.Email, email));
            RefuseIf(user == null || store.Passwords[user.Id] != password, new ApiError(401, Errorcode.CredentialsInvalid));
            RefuseIf(user.Locked && (user.LockedUtcUntil == null || user.LockedUtcUntil > DateTime.UtcNow), Forbidden(Errorcode.AccountLocked));
            return NewLogin(store, user);
        }).AllowAnonymous();
        api.MapGet("account/useraccesstoken", (HttpContext ctx) => NewLogin(store, Me(ctx)));
        // No mail is sent: the code the reset mail would carry is kept in the store. The answer is
        // the same for unknown addresses.
        api.MapGet("account/password/forgot", (string? email) =>
        {
            var user = store.Users.FirstOrDefault(u => Same(u.Email, email));
            if (user != null)
            {
                store.PasswordResetCodes[user.Id] = Random.Shared.Next(100000, 1000000).ToString();
            }
        }).AllowAnonymous();
        api.MapPost("account/password/recover", (string? email, string? password, string? passwordResetCode) =>
        {
            var user = store.Users.FirstOrDefault(u => Same(u.Email, email));
            RefuseIf(user == null || string.IsNullOrWhiteSpace(passwordResetCode) || store.PasswordResetCodes.GetValueOrDefault(user.Id) != passwordResetCode, BadRequest(Errorcode.PasswordResetCodeInvalid));
            RefuseIf(string.IsNullOrWhiteSpace(password), BadRequest(Errorcode.RequestIncomplete));
            store.PasswordResetCodes.Remove(user.Id);
            store.Passwords[user.Id] = password;
        }).AllowAnonymous();
        api.MapPost("account", (HttpContext ctx, string? email, string? firstName, string? lastName, string? username, string? oldPassword, string? newPassword) =>
        {
            var me = Me(ctx);
            var newUsername = !string.IsNullOrWhiteSpace(username) && !Same(username, me.Username);
            var newEmail = !string.IsNullOrWhiteSpace(email) && !Same(email, me.Email);
            RefuseIf(!string.IsNullOrWhiteSpace(newPassword) && store.Passwords[me.Id] != oldPassword, BadRequest(Errorcode.OldPasswordWrong));
            RefuseIf(newUsername && store.Users.Any(u => Same(u.Username, username)), BadRequest(Errorcode.UsernameNotAvailable));
            RefuseIf(newEmail && store.Users.Any(u => Same(u.Email, email)), BadRequest(Errorcode.EmailInUse));
            store.Passwords[me.Id] = string.IsNullOrWhiteSpace(newPassword) ? store.Passwords[me.Id] : newPassword;
            me.Username = newUsername ? username! : me.Username;
            me.Email = newEmail ? email! : me.Email;
            me.FirstName = string.IsNullOrWhiteSpace(firstName) ? me.FirstName : firstName;
            me.LastName = string.IsNullOrWhiteSpace(lastName) ? me.LastName : lastName;
            return me;
        });
        api.MapGet("account/settings", (HttpContext ctx) => store.Settings.GetValueOrDefault(Me(ctx).Id) ?? new UserSettings());
        api.MapPost("account/settings", (HttpContext ctx, [FromBody] UserSettings settings) => store.Settings[Me(ctx).Id] = settings);
        // Personal access tokens are only listed; they are not accepted as bearer tokens here.
        api.MapPost("account/personalaccesstoken", (HttpContext ctx, int expiresInDays, string? description) =>
        {
            var token = Guid.NewGuid().ToString("N");
            store.PersonalAccessTokens.Add(new PersonalAccessToken { Id = store.NextId("personalaccesstoken"), UserId = Me(ctx).Id, TokenShort = token[..6], Description = description, ValidUntil = DateTimeOffset.UtcNow.AddDays(expiresInDays) });
            return Results.Json(token);
        });
        api.MapGet("account/personalaccesstoken", (HttpContext ctx) => store.PersonalAccessTokens.Where(t => t.UserId == Me(ctx).Id).ToList());
        api.MapDelete("account/personalaccesstoken/{id:int}", (HttpContext ctx, int id) => Found(store.PersonalAccessTokens.FirstOrDefault(t => t.Id == id && t.UserId == Me(ctx).Id)).IsRevoked = true);
        api.MapPost("account/trial", (string? hardwareId) => false);

        // Address lookups: the states of Germany, Austria and Switzerland (the launcher lists
        // commandcenters only once a state is selected); below them only Berlin is filled in (one
        // commune, city, district and street), so the admin window can add an area.
        api.MapGet("address/states", (Country country) => States.Where(s => s.Country == country).ToList());
        api.MapGet("address/communes", (int stateId) => Addresses.Where(a => a.StateId == stateId).DistinctBy(a => a.CommuneId).Select(a => new AddressCommune { Country = a.Country, StateId = a.StateId, StateName = a.StateName, CommuneId = a.CommuneId, CommuneName = a.CommuneName }).ToList());
        api.MapGet("address/cities", (int communeId) => Addresses.Where(a => a.CommuneId == communeId).DistinctBy(a => a.CityId).Select(a => new AddressCity { Country = a.Country, StateId = a.StateId, StateName = a.StateName, CommuneId = a.CommuneId, CommuneName = a.CommuneName, CityId = a.CityId, CityName = a.CityName }).ToList());
        api.MapGet("address/districts", (int cityId) => Addresses.Where(a => a.CityId == cityId).DistinctBy(a => a.DistrictId).Select(a => new AddressDistrict
        {
            Country = a.Country, StateId = a.StateId, StateName = a.StateName, CommuneId = a.CommuneId, CommuneName = a.CommuneName, CityId = a.CityId, CityName = a.CityName,
            DistrictId = a.DistrictId, DistrictName = a.DistrictName, DistrictZip = a.DistrictZip, DistrictLat = a.DistrictLat, DistrictLng = a.DistrictLng, DistrictPhonePrefix = a.DistrictPhonePrefix
        }).ToList());
        api.MapGet("address/addresses", (int districtId) => Addresses.Where(a => a.DistrictId == districtId).ToList());

        MapCommandcenters(api, store);
        MapContent(api, store, "keyword", store.Keywords, x => x.Id, x => x.CommandcenterId, (x, id, cc) => (x.Id, x.CommandcenterId, x.RequiredEquipment) = (id, cc, x.RequiredEquipment ?? []));
        MapContent(api, store, "missionload", store.Missionloads, x => x.Id, x => x.CommandcenterId, (x, id, cc) => (x.Id, x.CommandcenterId) = (id, cc));
        MapContent(api, store, "poi", store.Pois, x => x.Id, x => x.CommandcenterId, (x, id, cc) => (x.Id, x.CommandcenterId, x.HospitalDepartments) = (id, cc, x.HospitalDepartments ?? []));
        MapContent(api, store, "radiogroup", store.Radiogroups, x => x.Id, x => x.CommandcenterId, (x, id, cc) => (x.Id, x.CommandcenterId) = (id, cc));
        MapContent(api, store, "statuspage", store.Statuspages, x => x.Id, x => x.CommandcenterId, (x, id, cc) => (x.Id, x.CommandcenterId, x.Units) = (id, cc, x.Units ?? []));
        MapContent(api, store, "unit", store.Units, x => x.Id, x => x.CommandcenterId, (x, id, cc) => (x.Id, x.CommandcenterId, x.Dutyperiods, x.Equipments) = (id, cc, x.Dutyperiods ?? [], x.Equipments ?? []));
        MapFriends(api, store, push);
        MapSessions(api, store, push);
        MapBackend(api, store, app.Services.GetRequiredService<ICryptoService>());
    }

    private static readonly List<AddressState> States =
    [
        .. new (Country Country, string Names)[]
        {
            (Country.Germany, "Baden-Württemberg,Bayern,Berlin,Brandenburg,Bremen,Hamburg,Hessen,Mecklenburg-Vorpommern,Niedersachsen,Nordrhein-Westfalen,Rheinland-Pfalz,Saarland,Sachsen,Sachsen-Anhalt,Schleswig-Holstein,Thüringen"),
            (Country.Austria, "Burgenland,Kärnten,Niederösterreich,Oberösterreich,Salzburg,Steiermark,Tirol,Vorarlberg,Wien"),
            (Country.Switzerland, "Aargau,Appenzell Ausserrhoden,Appenzell Innerrhoden,Basel-Landschaft,Basel-Stadt,Bern,Freiburg,Genf,Glarus,Graubünden,Jura,Luzern,Neuenburg,Nidwalden,Obwalden,Schaffhausen,Schwyz,Solothurn,St. Gallen,Tessin,Thurgau,Uri,Waadt,Wallis,Zug,Zürich"),
        }.SelectMany(c => c.Names.Split(',').Select(name => (c.Country, Name: name))).Select((s, i) => new AddressState { Country = s.Country, StateId = i + 1, StateName = s.Name })
    ];

    private static string? StateName(int? stateId) => States.FirstOrDefault(s => s.StateId == stateId)?.StateName;

    /// <summary>The streets below the states (each carries its district, city and commune).</summary>
    private static readonly List<Address> Addresses =
    [
        new Address
        {
            Country = Country.Germany, StateId = States.Single(s => s.StateName == "Berlin").StateId, StateName = "Berlin", CommuneId = 1, CommuneName = "Berlin", CityId = 1, CityName = "Berlin",
            DistrictId = 1, DistrictName = "Mitte", DistrictZip = "10117", DistrictLat = 52.52, DistrictLng = 13.405, DistrictPhonePrefix = "030", Id = 1, Street = "Unter den Linden"
        },
    ];

    private static LoginResult NewLogin(Store store, User user)
    {
        var token = Guid.NewGuid().ToString("N");
        store.Tokens[token] = user.Id;
        return new LoginResult { AccessToken = token, User = user };
    }

    /// <summary>Owner, commandcenter admins and developers may change a commandcenter.</summary>
    private static Commandcenter Editable(Store store, User me, int commandcenterId)
    {
        var commandcenter = Found(store.Commandcenters.FirstOrDefault(c => c.Id == commandcenterId));
        RefuseIf(commandcenter.OwnerUserId != me.Id && me.SpecialRole != UserSpecialRole.Developer && !store.Admins.Any(a => a.CommandcenterId == commandcenterId && a.UserId == me.Id), Forbidden());
        commandcenter.ChangedOn = DateTime.UtcNow;
        store.Sessions.Where(s => s.CommandcenterId == commandcenterId).ToList().ForEach(s => s.CommandcenterChangedOn = commandcenter.ChangedOn);
        return commandcenter;
    }

    private static void MapCommandcenters(RouteGroupBuilder api, Store store)
    {
        api.MapPost("commandcenter", (HttpContext ctx, CommandcenterCategory category, Country country, string? name) =>
        {
            var me = Me(ctx);
            var commandcenter = new Commandcenter { Id = store.NextId("commandcenter"), Name = name, Category = category, Country = country, OwnerUserId = me.Id, CreatedOn = DateTime.UtcNow, ChangedOn = DateTime.UtcNow, Options = [], Areas = [], Languages = [], CustomEquipments = [], ContributionUsers = [me.Username] };
            store.Commandcenters.Add(commandcenter);
            return commandcenter.Id;
        });
        api.MapGet("commandcenter/{commandcenterId:int}", (int commandcenterId) => Found(store.Commandcenters.FirstOrDefault(c => c.Id == commandcenterId)));
        api.MapPost("commandcenter/{commandcenterId:int}", (HttpContext ctx, int commandcenterId, [FromBody] Commandcenter commandcenter) =>
        {
            var old = Editable(store, Me(ctx), commandcenterId);
            // The contributors (owner and co-admins) follow the admin routes, recommendation and
            // rating the backend and the reviews, not the posted body; the state follows the address.
            (commandcenter.Id, commandcenter.OwnerUserId, commandcenter.CreatedOn, commandcenter.ChangedOn, commandcenter.ContributionUsers) = (old.Id, old.OwnerUserId, old.CreatedOn, old.ChangedOn, old.ContributionUsers);
            (commandcenter.IsRecommended, commandcenter.Rating, commandcenter.StateId) = (old.IsRecommended, old.Rating, commandcenter.Address?.StateId ?? commandcenter.StateId);
            commandcenter.Options ??= [];
            commandcenter.Areas ??= [];
            store.Commandcenters[store.Commandcenters.IndexOf(old)] = commandcenter;
        });
        api.MapDelete("commandcenter/{commandcenterId:int}", (HttpContext ctx, int commandcenterId) =>
        {
            var commandcenter = Editable(store, Me(ctx), commandcenterId);
            RefuseIf(commandcenter.OwnerUserId != Me(ctx).Id && Me(ctx).SpecialRole != UserSpecialRole.Developer, Forbidden());
            store.Commandcenters.Remove(commandcenter);
        });
        api.MapGet("commandcenter/index", (HttpContext ctx, int? page, int? itemsPerPage, string? searchTerms, string? state, bool? onlyRecommended, bool? onlyWithAdminRights) =>
        {
            // "state" is a state name; a commandcenter lies in the state of its address (set in
            // the admin window), one made in the launcher in none yet.
            var me = Me(ctx);
            var found = store.Commandcenters.Where(c => c.IsPublic || c.OwnerUserId == me.Id || store.Admins.Any(a => a.CommandcenterId == c.Id && a.UserId == me.Id))
                .Where(c => string.IsNullOrWhiteSpace(state) || StateName(c.StateId) == state)
                .Where(c => string.IsNullOrWhiteSpace(searchTerms) || (c.Name ?? "").Contains(searchTerms, StringComparison.OrdinalIgnoreCase))
                .Where(c => onlyRecommended != true || c.IsRecommended)
                .Where(c => onlyWithAdminRights != true || c.OwnerUserId == me.Id || store.Admins.Any(a => a.CommandcenterId == c.Id && a.UserId == me.Id)).ToList();
            var size = itemsPerPage > 0 ? itemsPerPage.Value : 20;
            var current = Math.Max(page ?? 1, 1);
            var list = new PList<IndexCommandcenter> { CurrentPage = current, ItemsPerPage = size, TotalItems = found.Count, Pages = (found.Count + size - 1) / size };
            foreach (var c in found.Skip((current - 1) * size).Take(size))
            {
                list.Items.Add(new IndexCommandcenter { Id = c.Id, Name = c.Name ?? "", Category = c.Category, StateId = c.StateId ?? 0, StateName = StateName(c.StateId) ?? "", HeaderImageId = c.HeaderImageId, Country = c.Country ?? Country.NotSet, IsPublic = c.IsPublic, OwnerUserId = c.OwnerUserId, ActivePlayers = c.ActivePlayers, IsRecommended = c.IsRecommended, Rating = c.Rating, ContributionUsers = [.. c.ContributionUsers ?? []], ChangedOn = c.ChangedOn, CreatedOn = c.CreatedOn });
            }

            return list;
        });
        api.MapGet("commandcenter/spotlight", () => store.Commandcenters.FirstOrDefault(c => c.IsPublic && c.IsRecommended));
        // The streets of the commandcenter's area (its districts).
        api.MapGet("commandcenter/{commandcenterId:int}/addresslocations", (int commandcenterId) =>
        {
            var areas = Found(store.Commandcenters.FirstOrDefault(c => c.Id == commandcenterId)).Areas ?? [];
            return Addresses.Where(a => areas.Any(area => area.DistrictId == a.DistrictId)).Select(a => new Location(a)).ToList();
        });
        api.MapPost("commandcenter/{commandcenterId:int}/recommended", (HttpContext ctx, int commandcenterId, bool isRecommended) =>
        {
            RequireDeveloper(Me(ctx));
            Found(store.Commandcenters.FirstOrDefault(c => c.Id == commandcenterId)).IsRecommended = isRecommended;
        });
        api.MapPost("commandcenter/{commandcenterId:int}/headerimage", async (HttpContext ctx, int commandcenterId) =>
        {
            var commandcenter = Editable(store, Me(ctx), commandcenterId);
            var id = Guid.NewGuid();
            store.HeaderImages[id] = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
            commandcenter.HeaderImageId = id;
            return (Guid?)id;
        });
        api.MapGet("file/commandcenter/headerimage/{id:guid}", (Guid id) => Results.Json(Found(store.HeaderImages.GetValueOrDefault(id))));

        // Co-admins are listed among the contributors too (the launcher offers the admin window
        // to contributors).
        api.MapGet("commandcenter/{commandcenterId:int}/admin", (int commandcenterId) => store.Admins.Where(a => a.CommandcenterId == commandcenterId).ToList());
        api.MapPost("commandcenter/{commandcenterId:int}/admin", (HttpContext ctx, int commandcenterId, string? addUsername) =>
        {
            var commandcenter = Editable(store, Me(ctx), commandcenterId);
            var user = Found(store.Users.FirstOrDefault(u => Same(u.Username, addUsername)), Errorcode.UserNotExisting);
            if (!store.Admins.Any(a => a.CommandcenterId == commandcenterId && a.UserId == user.Id))
            {
                store.Admins.Add(new CommandcenterAdmin { Id = store.NextId("admin"), CommandcenterId = commandcenterId, UserId = user.Id, Username = user.Username, CreatedOn = DateTime.UtcNow });
                (commandcenter.ContributionUsers ??= []).Add(user.Username);
            }
        });
        api.MapDelete("commandcenter/{commandcenterId:int}/admin", (HttpContext ctx, int commandcenterId, int removeUserId) =>
        {
            var commandcenter = Editable(store, Me(ctx), commandcenterId);
            foreach (var admin in store.Admins.Where(a => a.CommandcenterId == commandcenterId && a.UserId == removeUserId).ToList())
            {
                store.Admins.Remove(admin);
                commandcenter.ContributionUsers?.Remove(admin.Username!);
            }
        });

        // Reviews: one per user and commandcenter; the rating is their average.
        api.MapGet("commandcenter/{commandcenterId:int}/review", (int commandcenterId) => store.Reviews.Where(r => r.CommandcenterId == commandcenterId).ToList());
        api.MapPost("commandcenter/{commandcenterId:int}/review", (HttpContext ctx, int commandcenterId, int stars, string? text) =>
        {
            var me = Me(ctx);
            var commandcenter = Found(store.Commandcenters.FirstOrDefault(c => c.Id == commandcenterId));
            store.Reviews.RemoveAll(r => r.CommandcenterId == commandcenterId && r.UserId == me.Id);
            store.Reviews.Add(new CommandcenterReview { Id = store.NextId("review"), CommandcenterId = commandcenterId, UserId = me.Id, Username = me.Username, UserSpecialRole = me.SpecialRole.ToString(), Stars = stars, Text = text ?? "", CreatedOn = DateTime.UtcNow });
            commandcenter.Rating = store.Reviews.Where(r => r.CommandcenterId == commandcenterId).Average(r => r.Stars);
        });
        // Without a review id: the admin window removes all reviews of the commandcenter.
        api.MapDelete("commandcenter/{commandcenterId:int}/review", (HttpContext ctx, int commandcenterId) =>
        {
            Editable(store, Me(ctx), commandcenterId).Rating = null;
            store.Reviews.RemoveAll(r => r.CommandcenterId == commandcenterId);
        });
        api.MapDelete("commandcenter/{commandcenterId:int}/review/{reviewId:int}", (HttpContext ctx, int commandcenterId, int reviewId) =>
        {
            var me = Me(ctx);
            var review = Found(store.Reviews.FirstOrDefault(r => r.Id == reviewId && r.CommandcenterId == commandcenterId));
            RefuseIf(review.UserId != me.Id && me.SpecialRole != UserSpecialRole.Developer, Forbidden());
            store.Reviews.Remove(review);
        });
    }

    /// <summary>GET/POST/POST {id}/DELETE {id} of one kind of commandcenter content
    /// (?commandcenterId=...); ids come from the store, the body is stored as posted, with the
    /// lists the admin pages bind empty where they were posted null (setIds).</summary>
    private static void MapContent<T>(RouteGroupBuilder api, Store store, string kind, List<T> list, Func<T, int> id, Func<T, int> commandcenterIdOf, Action<T, int, int> setIds) where T : class
    {
        T Existing(int itemId, int commandcenterId) => Found(list.FirstOrDefault(x => id(x) == itemId && commandcenterIdOf(x) == commandcenterId));

        api.MapGet(kind, (int commandcenterId) => list.Where(x => commandcenterIdOf(x) == commandcenterId).ToList());
        api.MapPost(kind, (HttpContext ctx, int commandcenterId, [FromBody] T item) =>
        {
            Editable(store, Me(ctx), commandcenterId);
            setIds(item, store.NextId(kind), commandcenterId);
            list.Add(item);
            return id(item);
        });
        api.MapPost(kind + "/{itemId:int}", (HttpContext ctx, int itemId, int commandcenterId, [FromBody] T item) =>
        {
            Editable(store, Me(ctx), commandcenterId);
            setIds(item, itemId, commandcenterId);
            list[list.IndexOf(Existing(itemId, commandcenterId))] = item;
        });
        api.MapDelete(kind + "/{itemId:int}", (HttpContext ctx, int itemId, int commandcenterId) =>
        {
            Editable(store, Me(ctx), commandcenterId);
            list.Remove(Existing(itemId, commandcenterId));
        });
    }

    private static void MapFriends(RouteGroupBuilder api, Store store, Push push)
    {
        api.MapGet("friend", (HttpContext ctx) => store.Friends.Where(f => f.UserId1 == Me(ctx).Id || f.UserId2 == Me(ctx).Id).Select(f => store.FriendView(f, Me(ctx).Id)).ToList());
        api.MapDelete("friend/{friendId:int}", async (HttpContext ctx, int friendId) =>
        {
            var friend = Found(store.Friends.FirstOrDefault(f => f.Id == friendId && (f.UserId1 == Me(ctx).Id || f.UserId2 == Me(ctx).Id)));
            store.Friends.Remove(friend);
            await push.ToUsersAsync([friend.UserId1, friend.UserId2], "Push_FriendDelete", friend.Id);
        });
        // Friend requests: the list holds the requests made to the caller.
        api.MapGet("friendrequest", (HttpContext ctx) => store.Friendrequests.Where(r => r.TargetUserId == Me(ctx).Id).ToList());
        api.MapPost("friendrequest/request", async (HttpContext ctx, string? username) =>
        {
            var me = Me(ctx);
            var target = Found(store.Users.FirstOrDefault(u => Same(u.Username, username)), Errorcode.UserNotExisting);
            RefuseIf(target.Id == me.Id || store.AreFriends(me.Id, target.Id) || store.Friendrequests.Any(r => r.ByUserId == me.Id && r.TargetUserId == target.Id), BadRequest(Errorcode.RequestIncomplete));
            var request = new Friendrequest { Id = store.NextId("friendrequest"), ByUserId = me.Id, ByUsername = me.Username, TargetUserId = target.Id };
            store.Friendrequests.Add(request);
            await push.ToUsersAsync([target.Id], "Push_Friendrequest", request);
        });
        api.MapPost("friendrequest/accept", async (HttpContext ctx, int requestId) =>
        {
            var request = Found(store.Friendrequests.FirstOrDefault(r => r.Id == requestId && r.TargetUserId == Me(ctx).Id));
            store.Friendrequests.Remove(request);
            var friend = new Friend { Id = store.NextId("friend"), UserId1 = request.ByUserId, UserId2 = request.TargetUserId, CreatedOn = DateTime.UtcNow };
            store.Friends.Add(friend);
            await push.ToUsersAsync([request.ByUserId, request.TargetUserId], "Push_FriendrequestDelete", request.Id);
            await push.ToUsersAsync([friend.UserId1], "Push_Friend", store.FriendView(friend, friend.UserId1));
            await push.ToUsersAsync([friend.UserId2], "Push_Friend", store.FriendView(friend, friend.UserId2));
        });
        api.MapPost("friendrequest/decline", async (HttpContext ctx, int requestId) =>
        {
            var request = Found(store.Friendrequests.FirstOrDefault(r => r.Id == requestId && r.TargetUserId == Me(ctx).Id));
            store.Friendrequests.Remove(request);
            await push.ToUsersAsync([request.ByUserId, request.TargetUserId], "Push_FriendrequestDelete", request.Id);
        });
    }

    private static void MapSessions(RouteGroupBuilder api, Store store, Push push)
    {
        Session Existing(int sessionId) => Found(store.Sessions.FirstOrDefault(s => s.Id == sessionId), Errorcode.SessionNotExisting);

        // Which players a session counts, and the push that tells everyone who may see it.
        async Task ChangedAsync(Session session)
        {
            session.CurrentPlayers = store.Users.Count(u => u.CurrentSessionId == session.Id);
            await push.SessionAsync(store, session);
        }

        // Leaving frees the user's workplace on the realm side.
        async Task LeaveAsync(User user)
        {
            var session = store.Sessions.FirstOrDefault(s => s.Id == user.CurrentSessionId);
            user.CurrentSessionId = 0;
            var workplace = session == null ? null : store.Realms[session.Id].Workplaces.FirstOrDefault(w => w.UserId == user.Id);
            if (workplace != null)
            {
                store.Realms[session!.Id].Workplaces.Remove(workplace);
                await push.ToSessionAsync(session.Id, "Push_WorkplaceDelete", workplace.Number, false, false);
            }

            if (session != null)
            {
                await ChangedAsync(session);
            }
        }

        api.MapGet("session", (HttpContext ctx) => store.Sessions.Where(s => store.CanSee(Me(ctx), s)).ToList());
        api.MapGet("session/current", (HttpContext ctx) => Me(ctx).CurrentSessionId > 0 ? Me(ctx).CurrentSessionId : (int?)null);
        api.MapGet("session/{sessionId:int}", (int sessionId) => Existing(sessionId));
        api.MapPost("session", async (HttpContext ctx, int commandcenterId, Country? realmCountry, int? reduceMissionload, bool? ptr, DateTime? gametimeStart) =>
        {
            var me = Me(ctx);
            RequireLicence(me);
            var commandcenter = Found(store.Commandcenters.FirstOrDefault(c => c.Id == commandcenterId));
            var session = new Session
            {
                Id = store.NextId("session"), Name = commandcenter.Name ?? "", Category = commandcenter.Category, CommandcenterId = commandcenter.Id, CommandcenterChangedOn = commandcenter.ChangedOn,
                HeaderImageId = commandcenter.HeaderImageId, CreatedByUserId = me.Id, CreatedByUsername = me.Username, CreatedOn = DateTime.UtcNow, Access = SessionAccess.Private,
                MaxPlayers = commandcenter.MaxPlayers, PercentCreated = 100, State = SessionState.Ready, RealmCountry = realmCountry ?? Country.Germany, RealmHostname = store.RealmHostname, RealmIsSsl = false
            };
            store.Sessions.Add(session);
            store.Realms[session.Id] = new Realm(gametimeStart ?? DateTime.Now, reduceMissionload ?? 0);
            await ChangedAsync(session);
        });
        api.MapPost("session/join/{sessionId:int}", async (HttpContext ctx, int sessionId) =>
        {
            var me = Me(ctx);
            RequireLicence(me);
            var session = Existing(sessionId);
            RefuseIf(!store.CanSee(me, session), Forbidden());
            RefuseIf(me.CurrentSessionId != sessionId && session.MaxPlayers > 0 && session.CurrentPlayers >= session.MaxPlayers, Forbidden(Errorcode.MaxPlayerLimitReached));
            if (me.CurrentSessionId != sessionId)
            {
                await LeaveAsync(me);
                me.CurrentSessionId = sessionId;
                await ChangedAsync(session);
            }
        });
        api.MapPost("session/leave", (HttpContext ctx) => LeaveAsync(Me(ctx)));
        api.MapDelete("session/{sessionId:int}", async (HttpContext ctx, int sessionId) =>
        {
            var session = Existing(sessionId);
            RefuseIf(session.CreatedByUserId != Me(ctx).Id && Me(ctx).SpecialRole != UserSpecialRole.Developer, Forbidden());
            var seeing = store.Users.Where(u => store.CanSee(u, session)).Select(u => u.Id).ToList();
            store.Users.Where(u => u.CurrentSessionId == sessionId).ToList().ForEach(u => u.CurrentSessionId = 0);
            store.Sessions.Remove(session);
            store.Realms.Remove(sessionId);
            await push.ToSessionAsync(sessionId, "Push_SessionDeleted");
            await push.ToEveryoneAsync("Push_SessionDelete", sessionId);
            await push.ToUsersAsync(seeing, "Push_SessionDelete", sessionId);
        });
    }

    /// <summary>The backend (developer) routes, the game keys, the message of the day and user
    /// reports.</summary>
    private static void MapBackend(RouteGroupBuilder api, Store store, ICryptoService crypto)
    {
        User Developer(HttpContext ctx)
        {
            RequireDeveloper(Me(ctx));
            return Me(ctx);
        }

        User Target(HttpContext ctx, int userId)
        {
            Developer(ctx);
            return Found(store.Users.FirstOrDefault(u => u.Id == userId), Errorcode.UserNotExisting);
        }

        // No game key is valid and none can be used: generated keys are only listed, looked up
        // and revoked.
        api.MapGet("gamekey/validate/{key}", (string key) => GamekeyType.NotValid);
        api.MapPost("gamekey/use/{key}", (string key) => { throw BadRequest(Errorcode.InvalidGamekey); });
        api.MapGet("gamekey", (HttpContext ctx, GamekeyType type, int amount, string? remark) =>
        {
            Developer(ctx);
            var keys = Enumerable.Range(0, amount).Select(_ => Guid.NewGuid().ToString().ToUpperInvariant()).ToList();
            keys.ForEach(key => store.Gamekeys[key] = new GamekeyInfo { Id = store.NextId("gamekey"), Type = type, Remark = remark, CreatedOn = DateTime.UtcNow });
            return keys;
        });
        api.MapDelete("gamekey/{key}", (HttpContext ctx, string key) =>
        {
            Developer(ctx);
            Found(store.Gamekeys.GetValueOrDefault(key), Errorcode.InvalidGamekey).Revoked = true;
        });
        api.MapGet("gamekey/info/{key}", (HttpContext ctx, string key) =>
        {
            Developer(ctx);
            return Found(store.Gamekeys.GetValueOrDefault(key), Errorcode.InvalidGamekey);
        });

        api.MapGet("motd", () => store.Motd ?? new Motd());
        api.MapPost("motd", (HttpContext ctx, string? title, string? text) =>
        {
            Developer(ctx);
            store.Motd = new Motd { Title = title, Text = text };
        });

        api.MapGet("user/find", (HttpContext ctx, string? username, string? email) =>
        {
            Developer(ctx);
            return Found(store.Users.FirstOrDefault(u => Same(u.Username, username) || Same(u.Email, email)), Errorcode.UserNotExisting);
        });
        // Licences stay refused: not even a developer can extend a trial here.
        api.MapPost("user/{userId:int}/extendtrial", (HttpContext ctx, int userId) =>
        {
            Target(ctx, userId);
            throw Forbidden();
        });
        // The backend window sends it unencrypted (the server may mail it); it is stored as a login
        // sends it (AES text with the AesKey and AesIv settings).
        api.MapPost("user/{userId:int}/password", (HttpContext ctx, int userId, string? newPassword, bool? sendEmailWithPassword) => store.Passwords[Target(ctx, userId).Id] = crypto.EncryptWithAes(newPassword ?? throw BadRequest(Errorcode.RequestIncomplete)));
        api.MapPost("user/{userId:int}/lock", (HttpContext ctx, int userId, DateTime? lockUntilUtc) =>
        {
            var user = Target(ctx, userId);
            (user.Locked, user.LockedUtcUntil) = (lockUntilUtc != null, lockUntilUtc);
        });
        api.MapDelete("user/{userId:int}", (HttpContext ctx, int userId) =>
        {
            var user = Target(ctx, userId);
            store.Users.Remove(user);
            store.Tokens.Where(t => t.Value == user.Id).ToList().ForEach(t => store.Tokens.Remove(t.Key));
        });
        // Any logged-in user may report another.
        api.MapPost("user/{userId:int}/report", (HttpContext ctx, int userId, int byUserId, UserReportReason reason, string? text) =>
        {
            Found(store.Users.FirstOrDefault(u => u.Id == userId), Errorcode.UserNotExisting);
            store.Reports.Add(new UserReport { Id = store.NextId("report"), UserId = userId, ReportByUserId = Me(ctx).Id, Reason = reason, Text = text ?? "", CreatedOn = DateTime.UtcNow });
        });
    }
}
