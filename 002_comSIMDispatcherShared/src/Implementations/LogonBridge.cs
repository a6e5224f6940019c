/*
 * Maps server operations onto REST calls made through the injected IRestService, and turns each
 * returned RestResult into a value or an exception. Each request method follows the same path. It
 * builds a relative path and its RestParams, then awaits ExecuteAsync or one of the body-sending
 * variants. It hands the result to one of the two ProcessResult overloads, and sends any exception
 * through logonService.HandleException before throwing what that call returns. SetService must run
 * before any request, because every catch block dereferences logonService. Initialize and
 * PatchHeader only forward configuration to the shared rest service.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.SIMDispatcher.Shared.Interfaces;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using RestSharp;
using GARVAZA.Shared.Interfaces;
using GARVAZA.Shared.Models;

namespace com.SIMDispatcher.Shared.Implementations
{
    /// <summary>
    /// Keeps no per-request state of its own. Apart from the two injected services, the only field
    /// is logonService, which is assigned after construction. Every request goes through the same
    /// restService instance.
    /// </summary>
    public class LogonBridge : ILogonBridge
    {
        /// <summary>
        /// Used only inside AccountPostAsync, to encrypt the old and new passwords before they are
        /// placed into RestParams. Every other method that takes a password passes it on as given.
        /// </summary>
        private readonly ICryptoService cryptoService;
        /// <summary>
        /// Runs every request in this class. Its base URL comes from Initialize and its headers can
        /// be changed through PatchHeader, so all methods share whatever configuration it holds.
        /// </summary>
        private readonly IRestService restService;
        /// <summary>
        /// Not set by the constructor and stays null until SetService assigns it. Every request
        /// method's catch block calls HandleException on it, so SetService has to be called before
        /// the first request can fail.
        /// </summary>
        private LogonService logonService;

        /// <summary>
        /// Stores both dependencies as given, with no null checks. It does not configure the rest
        /// service; that happens separately through Initialize, and the exception handler arrives
        /// later through SetService.
        /// </summary>
        public LogonBridge(IRestService restService, ICryptoService cryptoService)
        {
            this.restService = restService;
            this.cryptoService = cryptoService;
        }

        /// <summary>
        /// Sends the email as a single parameter on a GET to account/password/forgot. Only success
        /// or failure is reported back, because the non-generic ProcessResult discards whatever
        /// body the response carries.
        /// </summary>
        public async Task AccountPasswordForgotGetAsync(string email)
        {
            try
            {
                var result = await restService.ExecuteAsync("account/password/forgot", Method.Get, new RestParams("email", email));
                // Returns normally only when the result is marked successful. Any other outcome
                // throws here and is caught just below.
                ProcessResult(result);
            }
            catch (Exception e)
            {
                // Both exceptions from the rest service and the ones ProcessResult raises for
                // unsuccessful responses land here. The caller receives the exception returned by
                // HandleException, not e itself; every request method in this class ends with the
                // same catch.
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// Sends the reset code, the email and the new password as three separate parameters. The
        /// password is passed unchanged, with no call to cryptoService on this path.
        /// </summary>
        public async Task AccountPasswordRecoverPostAsync(string passwordResetCode, string email, string password)
        {
            try
            {
                var result = await restService.ExecuteAsync("account/password/recover", Method.Post, new RestParams("email", email), new RestParams("password", password), new RestParams("passwordResetCode", passwordResetCode));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// Posts the credentials together with the version, os and client strings, then casts the
        /// decoded body to LoginResult. Because ProcessResult throws on any unsuccessful response,
        /// a LoginResult returned from here always comes from a successful one.
        /// </summary>
        public async Task<LoginResult> AccountUserAccessTokenPostAsync(string email, string password, string version, string os, string client)
        {
            try
            {
                var result = await restService.ExecuteAsync<LoginResult>("account/useraccesstoken", Method.Post, new RestParams("email", email), new RestParams("password", password), new RestParams("version", version), new RestParams("client", client), new RestParams("os", os));
                return ProcessResult<LoginResult>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// Uses the same path as the POST overload above but sends no parameters at all. Only the
        /// HTTP method and whatever headers the rest service already holds tell the two requests
        /// apart.
        /// </summary>
        public async Task<LoginResult> AccountUserAccessTokenGetAsync()
        {
            try
            {
                var result = await restService.ExecuteAsync<LoginResult>("account/useraccesstoken", Method.Get);
                return ProcessResult<LoginResult>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// The flag goes through bool.ToString, so it travels as "True" or "False" with a capital
        /// first letter. The command center id is placed into the path segment.
        /// </summary>
        public async Task CommandcenterRecommendedPostAsync(int commandcenterId, bool isRecommended)
        {
            try
            {
                var result = await restService.ExecuteAsync($"commandcenter/{commandcenterId}/recommended", Method.Post, new RestParams("isRecommended", isRecommended.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// Every argument defaults to null, and all six RestParams are built regardless of which
        /// are supplied. Omitted fields are therefore handed to the rest service with null values,
        /// and any dropping of them is left to that service.
        /// </summary>
        public async Task<User> AccountPostAsync(string email = null, string firstName = null, string lastName = null, string username = null, string oldPassword = null, string newPassword = null)
        {
            try
            {
                // A password that is null, empty or whitespace is sent as null instead of being
                // encrypted; any other value is replaced by the output of EncryptWithAes. For
                // example, an oldPassword of three spaces goes out as null, while a non-blank
                // newPassword goes out encrypted.
                var result = await restService.ExecuteAsync<User>("account", Method.Post, new RestParams("email", email), new RestParams("firstName", firstName), new RestParams("lastName", lastName), new RestParams("username", username), new RestParams("oldPassword", !string.IsNullOrWhiteSpace(oldPassword) ? cryptoService.EncryptWithAes(oldPassword) : null), new RestParams("newPassword", !string.IsNullOrWhiteSpace(newPassword) ? cryptoService.EncryptWithAes(newPassword) : null));
                return ProcessResult<User>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// All five strings are sent unchanged, including the password. The parameter order in the
        /// call differs from the signature's order, and the response body, if any, is ignored.
        /// </summary>
        public async Task AccountRegisterPostAsync(string username, string email, string firstName, string lastName, string password)
        {
            try
            {
                var result = await restService.ExecuteAsync("account/register", Method.Post, new RestParams("email", email), new RestParams("username", username), new RestParams("firstName", firstName), new RestParams("lastName", lastName), new RestParams("password", password));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// Returns the response cast to UserSettings. AccountSettingsPostAsync sends the same type
        /// back to the same path as a JSON body.
        /// </summary>
        public async Task<UserSettings> AccountSettingsGetAsync()
        {
            try
            {
                var result = await restService.ExecuteAsync<UserSettings>("account/settings", Method.Get);
                return ProcessResult<UserSettings>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task AccountSettingsPostAsync(UserSettings userSettings)
        {
            try
            {
                // The whole settings object is serialized by ExecuteWithJsonBodyAsync instead of
                // being split into RestParams. No other parameters accompany it.
                var result = await restService.ExecuteWithJsonBodyAsync("account/settings", Method.Post, userSettings);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// expiresInDays is sent through int.ToString, which follows the current culture. The
        /// method returns the response body cast to string.
        /// </summary>
        public async Task<string> AccountPersonalAccessTokenPostAsync(int expiresInDays, string description)
        {
            try
            {
                var result = await restService.ExecuteAsync<string>("account/personalaccesstoken", Method.Post, new RestParams("expiresInDays", expiresInDays.ToString()), new RestParams("description", description));
                return ProcessResult<string>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// Reads the caller's token list from the same path that
        /// AccountPersonalAccessTokenPostAsync posts to. Only the HTTP method differs between the
        /// two.
        /// </summary>
        public async Task<List<PersonalAccessToken>> AccountPersonalAccessTokenGetAsync()
        {
            try
            {
                var result = await restService.ExecuteAsync<List<PersonalAccessToken>>("account/personalaccesstoken", Method.Get);
                return ProcessResult<List<PersonalAccessToken>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// The token id is interpolated into the path, so an id of 7 targets
        /// account/personalaccesstoken/7. Nothing is returned on success.
        /// </summary>
        public async Task AccountPersonalAccessTokenDeleteAsync(int id)
        {
            try
            {
                var result = await restService.ExecuteAsync($"account/personalaccesstoken/{id}", Method.Delete);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// The returned bool is unboxed from the response by ProcessResult. A successful response
        /// that carries no value therefore throws rather than yielding false.
        /// </summary>
        public async Task<bool> AccountTrialPostAsync(string hardwareId)
        {
            try
            {
                var result = await restService.ExecuteAsync<bool>("account/trial", Method.Post, new RestParams("hardwareId", hardwareId));
                return ProcessResult<bool>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// The address lookups form a chain in which each takes the id of the next larger unit.
        /// States are looked up by country, communes by state, cities by commune, districts by
        /// city, and addresses, here, by district.
        /// </summary>
        public async Task<List<Address>> AddressAddressesGetAsync(int districtId)
        {
            try
            {
                // The district id is converted to its decimal string before being sent. The
                // matching lookups below do the same with their own id.
                var result = await restService.ExecuteAsync<List<Address>>("address/addresses", Method.Get, new RestParams("districtId", districtId.ToString()));
                return ProcessResult<List<Address>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<AddressCity>> AddressCitiesGetAsync(int communeId)
        {
            try
            {
                var result = await restService.ExecuteAsync<List<AddressCity>>("address/cities", Method.Get, new RestParams("communeId", communeId.ToString()));
                return ProcessResult<List<AddressCity>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<AddressCommune>> AddressCommunesGetAsync(int stateId)
        {
            try
            {
                var result = await restService.ExecuteAsync<List<AddressCommune>>("address/communes", Method.Get, new RestParams("stateId", stateId.ToString()));
                return ProcessResult<List<AddressCommune>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<AddressDistrict>> AddressDistrictsGetAsync(int cityId)
        {
            try
            {
                var result = await restService.ExecuteAsync<List<AddressDistrict>>("address/districts", Method.Get, new RestParams("cityId", cityId.ToString()));
                return ProcessResult<List<AddressDistrict>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// Builds exactly the same request as AddressStatesGetAsync below, with the same path,
        /// method and parameter; the two differ only in name.
        /// </summary>
        public async Task<List<AddressState>> AddressStateGetAsync(Country country)
        {
            try
            {
                // Enum.ToString sends the country's member name, or its number if the value is not
                // a defined member.
                var result = await restService.ExecuteAsync<List<AddressState>>("address/states", Method.Get, new RestParams("country", country.ToString()));
                return ProcessResult<List<AddressState>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<AddressState>> AddressStatesGetAsync(Country country)
        {
            try
            {
                var result = await restService.ExecuteAsync<List<AddressState>>("address/states", Method.Get, new RestParams("country", country.ToString()));
                return ProcessResult<List<AddressState>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// The id is interpolated straight into the path. A negative id would produce a segment
        /// such as commandcenter/-1/addresslocations, with no check on this side.
        /// </summary>
        public async Task<List<Location>> CommandcenterAddressLocationGetAsync(int commandcenterId)
        {
            try
            {
                var result = await restService.ExecuteAsync<List<Location>>($"commandcenter/{commandcenterId}/addresslocations", Method.Get);
                return ProcessResult<List<Location>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task CommandcenterAdminDeleteAsync(int commandcenterId, int removeUserId)
        {
            try
            {
                // The user to remove travels as a parameter on the DELETE, while the command
                // center id sits in the path. How a DELETE carries that parameter is up to the
                // rest service.
                var result = await restService.ExecuteAsync($"commandcenter/{commandcenterId}/admin", Method.Delete, new RestParams("removeUserId", removeUserId.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// Lists the admins of one command center. The add and remove calls target the same
        /// commandcenter/{id}/admin path, with POST and DELETE.
        /// </summary>
        public async Task<List<CommandcenterAdmin>> CommandcenterAdminGetAsync(int commandcenterId)
        {
            try
            {
                var result = await restService.ExecuteAsync<List<CommandcenterAdmin>>($"commandcenter/{commandcenterId}/admin", Method.Get);
                return ProcessResult<List<CommandcenterAdmin>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<Guid?> CommandcenterHeaderImagePostAsync(int commandcenterId, string headerImageBase64)
        {
            try
            {
                // The Base64 text itself is the plain-text request body rather than a named
                // parameter. The result is cast to Guid?, so a successful response without a value
                // comes back as null instead of throwing.
                var result = await restService.ExecuteWithCustomBodyAsync<Guid?>($"commandcenter/{commandcenterId}/headerimage", Method.Post, headerImageBase64, ContentType.Plain);
                return ProcessResult<Guid?>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task CommandcenterAdminPostAsync(int commandcenterId, string addUsername)
        {
            try
            {
                // Admins are added by username here but removed by numeric user id in
                // CommandcenterAdminDeleteAsync. Callers need both forms of identification.
                var result = await restService.ExecuteAsync($"commandcenter/{commandcenterId}/admin", Method.Post, new RestParams("addUsername", addUsername));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task CommandcenterDeleteAsync(int commandcenterId)
        {
            try
            {
                // A DELETE on the command center's own path, with no parameters. Nothing is
                // returned on success.
                var result = await restService.ExecuteAsync($"commandcenter/{commandcenterId}", Method.Delete);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<Commandcenter> CommandcenterGetAsync(int commandcenterId)
        {
            try
            {
                // Returns the command center cast to Commandcenter. The same type is posted back
                // as a JSON body by the two-argument CommandcenterPostAsync.
                var result = await restService.ExecuteAsync<Commandcenter>($"commandcenter/{commandcenterId}", Method.Get);
                return ProcessResult<Commandcenter>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task MotdPostAsync(string title, string text)
        {
            try
            {
                // Title and text are sent as two separate parameters. The message read back by
                // MotdGetAsync uses the same path with GET.
                var result = await restService.ExecuteAsync("motd", Method.Post, new RestParams("title", title), new RestParams("text", text));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// All six parameters are always sent, defaults included: page "1", itemsPerPage "0", empty
        /// searchTerms and state, and "False" for both flags. What itemsPerPage 0 means is decided
        /// by the server.
        /// </summary>
        public async Task<PList<IndexCommandcenter>> CommandcenterIndexGetAsync(int page = 1, int itemsPerPage = 0, string searchTerms = "", string state = "", bool onlyRecommended = false, bool onlyWithAdminRights = false)
        {
            try
            {
                var result = await restService.ExecuteAsync<PList<IndexCommandcenter>>("commandcenter/index", Method.Get, new RestParams("page", page.ToString()), new RestParams("itemsPerPage", itemsPerPage.ToString()), new RestParams("searchTerms", searchTerms), new RestParams("state", state), new RestParams("onlyRecommended", onlyRecommended.ToString()), new RestParams("onlyWithAdminRights", onlyWithAdminRights.ToString()));
                return ProcessResult<PList<IndexCommandcenter>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// Posts to the bare commandcenter path with the category and country as enum member names,
        /// plus the name, and returns an int read from the response. The overload below posts to a
        /// specific id instead.
        /// </summary>
        public async Task<int> CommandcenterPostAsync(Country country, CommandcenterCategory category, string name)
        {
            try
            {
                var result = await restService.ExecuteAsync<int>("commandcenter", Method.Post, new RestParams("category", category.ToString()), new RestParams("country", country.ToString()), new RestParams("name", name));
                return ProcessResult<int>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task CommandcenterPostAsync(int commandcenterId, Commandcenter commandcenter)
        {
            try
            {
                // Posts the full object as a JSON body to commandcenter/{id} and returns nothing.
                // The other overload sends separate parameters and returns an int.
                var result = await restService.ExecuteWithJsonBodyAsync($"commandcenter/{commandcenterId}", Method.Post, commandcenter);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task CommandcenterReviewDeleteAsync(int commandcenterId, int reviewId)
        {
            try
            {
                // With a reviewId, the DELETE targets a single review path under the command
                // center. The overload below, without one, targets the review collection path
                // itself.
                var result = await restService.ExecuteAsync($"commandcenter/{commandcenterId}/review/{reviewId}", Method.Delete);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }
        public async Task CommandcenterReviewDeleteAsync(int commandcenterId)
        {
            try
            {
                // Sends the DELETE to commandcenter/{id}/review with no review id and no
                // parameters.
                var result = await restService.ExecuteAsync($"commandcenter/{commandcenterId}/review", Method.Delete);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<CommandcenterReview>> CommandcenterReviewGetAsync(int commandcenterId)
        {
            try
            {
                var result = await restService.ExecuteAsync<List<CommandcenterReview>>($"commandcenter/{commandcenterId}/review", Method.Get);
                return ProcessResult<List<CommandcenterReview>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task CommandcenterReviewPostAsync(int commandcenterId, int stars, string text)
        {
            try
            {
                // stars is sent as its decimal string, with no range check made here. text is
                // passed unchanged and may be null.
                var result = await restService.ExecuteAsync($"commandcenter/{commandcenterId}/review", Method.Post, new RestParams("stars", stars.ToString()), new RestParams("text", text));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<Commandcenter> CommandcenterSpotlightGetAsync()
        {
            try
            {
                // Takes no arguments and returns a single Commandcenter, not a list.
                var result = await restService.ExecuteAsync<Commandcenter>("commandcenter/spotlight", Method.Get);
                return ProcessResult<Commandcenter>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task FriendDeleteAsync(int friendId)
        {
            try
            {
                // The friend id is placed in the path, with no further parameters.
                var result = await restService.ExecuteAsync($"friend/{friendId}", Method.Delete);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<Friend>> FriendGetAsync()
        {
            try
            {
                var result = await restService.ExecuteAsync<List<Friend>>("friend", Method.Get);
                return ProcessResult<List<Friend>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task FriendrequestAcceptPostAsync(int requestId)
        {
            try
            {
                // Accept and decline differ only in the last path segment. Both send the request
                // id as a parameter rather than in the path.
                var result = await restService.ExecuteAsync("friendrequest/accept", Method.Post, new RestParams("requestId", requestId.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task FriendrequestDeclinePostAsync(int requestId)
        {
            try
            {
                var result = await restService.ExecuteAsync("friendrequest/decline", Method.Post, new RestParams("requestId", requestId.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<Friendrequest>> FriendrequestGetAsync()
        {
            try
            {
                // Returns the pending requests as a list. The ids that accept and decline take
                // presumably come from the items returned here.
                var result = await restService.ExecuteAsync<List<Friendrequest>>("friendrequest", Method.Get);
                return ProcessResult<List<Friendrequest>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task FriendrequestPostAsync(string username)
        {
            try
            {
                // A request is addressed by username, while removing a friend later uses the
                // numeric friendId.
                var result = await restService.ExecuteAsync("friendrequest/request", Method.Post, new RestParams("username", username));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task GamekeyUsePostAsync(string key)
        {
            try
            {
                // The key is concatenated onto the path unchanged, so its text forms part of the
                // URL. No other parameters are sent.
                var result = await restService.ExecuteAsync("gamekey/use/" + key, Method.Post);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<GamekeyType> GamekeyValidateGetAsync(string key)
        {
            try
            {
                // Returns the response cast to GamekeyType.
                var result = await restService.ExecuteAsync<GamekeyType>("gamekey/validate/" + key, Method.Get);
                return ProcessResult<GamekeyType>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task HelloGetAsync()
        {
            try
            {
                // Reports only whether the server answered successfully; no data comes back. Any
                // failure surfaces as the exception produced by HandleException.
                var result = await restService.ExecuteAsync("hello", Method.Get);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public void Initialize(string baseUrl)
        {
            // Passes the base URL on along with null, a three-second TimeSpan and true, whose
            // meaning is defined by IRestService. Unlike the request methods it has no try/catch,
            // so errors from the rest service reach the caller unchanged.
            restService.Initialize(baseUrl, null, TimeSpan.FromSeconds(3), true);
        }

        public async Task KeywordDeleteAsync(int commandcenterId, int keywordId)
        {
            try
            {
                // The keyword id goes into the path while the owning command center id goes into a
                // parameter. The missionload, poi, radiogroup, statuspage and unit methods use the
                // same split.
                var result = await restService.ExecuteAsync($"keyword/{keywordId}", Method.Delete, new RestParams("commandcenterId", commandcenterId.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<Keyword>> KeywordGetAsync(int commandcenterId)
        {
            try
            {
                // Lists a command center's keywords by sending its id as a parameter on a GET to
                // the bare keyword path.
                var result = await restService.ExecuteAsync<List<Keyword>>("keyword", Method.Get, new RestParams("commandcenterId", commandcenterId.ToString()));
                return ProcessResult<List<Keyword>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<int> KeywordPostAsync(int commandcenterId, Keyword keyword)
        {
            try
            {
                // Posts the keyword as a JSON body to the collection path, with the command center
                // id as an extra parameter, and returns an int from the response. The overload
                // below posts to keyword/{keywordId} instead and returns nothing.
                var result = await restService.ExecuteWithJsonBodyAsync<int>("keyword", Method.Post, keyword, new RestParams("commandcenterId", commandcenterId.ToString()));
                return ProcessResult<int>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task KeywordPostAsync(int commandcenterId, int keywordId, Keyword keyword)
        {
            try
            {
                // Posts to the keyword's own path with the same JSON body and command center
                // parameter. Only success or failure is reported.
                var result = await restService.ExecuteWithJsonBodyAsync($"keyword/{keywordId}", Method.Post, keyword, new RestParams("commandcenterId", commandcenterId.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task MissionloadDeleteAsync(int commandcenterId, int missionloadId)
        {
            try
            {
                // Same split as the keyword methods: the missionload id goes in the path and the
                // command center id in a parameter.
                var result = await restService.ExecuteAsync($"missionload/{missionloadId}", Method.Delete, new RestParams("commandcenterId", commandcenterId.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<Missionload>> MissionloadGetAsync(int commandcenterId)
        {
            try
            {
                var result = await restService.ExecuteAsync<List<Missionload>>("missionload", Method.Get, new RestParams("commandcenterId", commandcenterId.ToString()));
                return ProcessResult<List<Missionload>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<int> MissionloadPostAsync(int commandcenterId, Missionload missionload)
        {
            try
            {
                // A post to the collection path returns an int from the response, while the
                // four-argument overload below, which posts to missionload/{id}, returns nothing.
                var result = await restService.ExecuteWithJsonBodyAsync<int>("missionload", Method.Post, missionload, new RestParams("commandcenterId", commandcenterId.ToString()));
                return ProcessResult<int>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task MissionloadPostAsync(int commandcenterId, int missionloadId, Missionload missionload)
        {
            try
            {
                var result = await restService.ExecuteWithJsonBodyAsync($"missionload/{missionloadId}", Method.Post, missionload, new RestParams("commandcenterId", commandcenterId.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<Motd> MotdGetAsync()
        {
            try
            {
                // Returns the response cast to Motd.
                var result = await restService.ExecuteAsync<Motd>("motd", Method.Get);
                return ProcessResult<Motd>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public void PatchHeader(string key, string value)
        {
            // Forwards straight to the rest service without a try/catch, so its exceptions bypass
            // HandleException. Any header state lives in the shared rest service, not in this
            // class.
            restService.PatchHeader(key, value);
        }

        public async Task PoiDeleteAsync(int commandcenterId, int poiId)
        {
            try
            {
                // The poi id goes in the path and the command center id in a parameter.
                var result = await restService.ExecuteAsync($"poi/{poiId}", Method.Delete, new RestParams("commandcenterId", commandcenterId.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<Poi>> PoiGetAsync(int commandcenterId)
        {
            try
            {
                var result = await restService.ExecuteAsync<List<Poi>>("poi", Method.Get, new RestParams("commandcenterId", commandcenterId.ToString()));
                return ProcessResult<List<Poi>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task PoiPostAsync(int commandcenterId, int poiId, Poi poi)
        {
            try
            {
                // Here the overload with an explicit poiId comes first. It posts to poi/{poiId}
                // and returns nothing.
                var result = await restService.ExecuteWithJsonBodyAsync($"poi/{poiId}", Method.Post, poi, new RestParams("commandcenterId", commandcenterId.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<int> PoiPostAsync(int commandcenterId, Poi poi)
        {
            try
            {
                // Posts to the poi collection path and returns an int from the response, like the
                // other two-argument post methods.
                var result = await restService.ExecuteWithJsonBodyAsync<int>("poi", Method.Post, poi, new RestParams("commandcenterId", commandcenterId.ToString()));
                return ProcessResult<int>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task RadiogroupDeleteAsync(int commandcenterId, int radiogroupId)
        {
            try
            {
                // The radiogroup id goes in the path and the command center id in a parameter.
                var result = await restService.ExecuteAsync($"radiogroup/{radiogroupId}", Method.Delete, new RestParams("commandcenterId", commandcenterId.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<Radiogroup>> RadiogroupGetAsync(int commandcenterId)
        {
            try
            {
                var result = await restService.ExecuteAsync<List<Radiogroup>>("radiogroup", Method.Get, new RestParams("commandcenterId", commandcenterId.ToString()));
                return ProcessResult<List<Radiogroup>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<int> RadiogroupPostAsync(int commandcenterId, Radiogroup radiogroup)
        {
            try
            {
                // A post to the collection path returns an int, while the overload with
                // radiogroupId posts to radiogroup/{id} and returns nothing.
                var result = await restService.ExecuteWithJsonBodyAsync<int>("radiogroup", Method.Post, radiogroup, new RestParams("commandcenterId", commandcenterId.ToString()));
                return ProcessResult<int>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task RadiogroupPostAsync(int commandcenterId, int radiogroupId, Radiogroup radiogroup)
        {
            try
            {
                var result = await restService.ExecuteWithJsonBodyAsync($"radiogroup/{radiogroupId}", Method.Post, radiogroup, new RestParams("commandcenterId", commandcenterId.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task SessionDeleteAsync(int sessionId)
        {
            try
            {
                // The session id goes in the path. This DELETE is separate from
                // SessionLeavePostAsync, which posts to session/leave without an id.
                var result = await restService.ExecuteAsync($"session/{sessionId}", Method.Delete);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<Session>> SessionGetAsync()
        {
            try
            {
                // Lists sessions without parameters. The overload with a sessionId returns a
                // single Session instead.
                var result = await restService.ExecuteAsync<List<Session>>("session", Method.Get);
                return ProcessResult<List<Session>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<int?> SessionCurrentGetAsync()
        {
            try
            {
                // Cast to int?, so a successful response that carries no value comes back as null
                // rather than throwing.
                var result = await restService.ExecuteAsync<int?>("session/current", Method.Get);
                return ProcessResult<int?>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<Session> SessionGetAsync(int sessionId)
        {
            try
            {
                var result = await restService.ExecuteAsync<Session>($"session/{sessionId}", Method.Get);
                return ProcessResult<Session>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task SessionJoinPostAsync(int sessionId)
        {
            try
            {
                // Joining puts the id in the path after "join". Leaving, below, takes no id.
                var result = await restService.ExecuteAsync($"session/join/{sessionId}", Method.Post);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task SessionLeavePostAsync()
        {
            try
            {
                var result = await restService.ExecuteAsync("session/leave", Method.Post);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// realmCountry is a plain int here rather than the Country enum used by other methods, and
        /// it is sent as its decimal string. ptr defaults to false and is always sent, as "False"
        /// in that case.
        /// </summary>
        public async Task SessionPostAsync(int commandcenterId, int realmCountry, int reduceMissionload, DateTime gametimeStart, bool ptr = false)
        {
            try
            {
                // gametimeStart is formatted as year-month-day with 24-hour time, no fraction and
                // no offset, and no time-zone conversion is applied. In .NET custom formats ':' is
                // the culture's time separator, so the text follows the current culture.
                var result = await restService.ExecuteAsync("session", Method.Post, new RestParams("commandcenterId", commandcenterId.ToString()), new RestParams("realmCountry", realmCountry.ToString()), new RestParams("reduceMissionload", reduceMissionload.ToString()), new RestParams("ptr", ptr.ToString()), new RestParams("gametimeStart", gametimeStart.ToString("yyyy-MM-dd HH:mm:ss")));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public void SetService(LogonService service)
        {
            // Must run before any request method, because every catch block calls HandleException
            // on this field. Calling it again replaces the handler for all later failures.
            logonService = service;
        }

        public async Task<User> UserFindGetAsync(string email, string username)
        {
            try
            {
                // Both username and email are always sent, and either may be null. The match is
                // returned as a single User cast from the response.
                var result = await restService.ExecuteAsync<User>("user/find", Method.Get, new RestParams("username", username), new RestParams("email", email));
                return ProcessResult<User>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task UserExtendtrialPostAsync(int userId)
        {
            try
            {
                // The user id goes in the path and nothing else is sent. Only success or failure
                // comes back.
                var result = await restService.ExecuteAsync($"user/{userId}/extendtrial", Method.Post);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task UserPasswordPostAsync(int userId, string newPassword, bool sendEmailWithPassword)
        {
            try
            {
                // The new password and the flag ("True" or "False") are sent unchanged. No
                // encryption is applied here, unlike the password fields in AccountPostAsync.
                var result = await restService.ExecuteAsync($"user/{userId}/password", Method.Post, new RestParams("newPassword", newPassword), new RestParams("sendEmailWithPassword", sendEmailWithPassword.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task UserLockPostAsync(int userId, DateTime? lockUntilUtc)
        {
            try
            {
                // When lockUntilUtc is null, the ?. operator yields null and the parameter carries
                // a null value. Otherwise the value uses the same culture-sensitive format as
                // SessionPostAsync, and since nothing converts it here, the caller has to pass a
                // time that is already UTC.
                var result = await restService.ExecuteAsync($"user/{userId}/lock", Method.Post, new RestParams("lockUntilUtc", lockUntilUtc?.ToString("yyyy-MM-dd HH:mm:ss")));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task UserDeleteAsync(int userId)
        {
            try
            {
                // A DELETE on user/{id} with no parameters.
                var result = await restService.ExecuteAsync($"user/{userId}", Method.Delete);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<string>> GamekeyGenerateAsync(GamekeyType type, int amount, string remark)
        {
            try
            {
                // Sends type by its enum member name, amount as a decimal string and the remark
                // unchanged. Returns the keys as a list of strings cast from the response.
                var result = await restService.ExecuteAsync<List<string>>("gamekey", Method.Get, new RestParams("type", type.ToString()), new RestParams("amount", amount.ToString()), new RestParams("remark", remark));
                return ProcessResult<List<string>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task GamekeyDeleteAsync(string key)
        {
            try
            {
                // Like GamekeyUsePostAsync, this appends the key to the path unchanged, here under
                // a DELETE.
                var result = await restService.ExecuteAsync("gamekey/" + key, Method.Delete);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<GamekeyInfo> GamekeyInfoGetAsync(string key)
        {
            try
            {
                // Returns the response cast to GamekeyInfo, with the key appended to the
                // gamekey/info path.
                var result = await restService.ExecuteAsync<GamekeyInfo>("gamekey/info/" + key, Method.Get);
                return ProcessResult<GamekeyInfo>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task StatuspageDeleteAsync(int commandcenterId, int statuspageId)
        {
            try
            {
                // The statuspage id goes in the path and the command center id in a parameter.
                var result = await restService.ExecuteAsync($"statuspage/{statuspageId}", Method.Delete, new RestParams("commandcenterId", commandcenterId.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<Statuspage>> StatuspageGetAsync(int commandcenterId)
        {
            try
            {
                var result = await restService.ExecuteAsync<List<Statuspage>>("statuspage", Method.Get, new RestParams("commandcenterId", commandcenterId.ToString()));
                return ProcessResult<List<Statuspage>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<int> StatuspagePostAsync(int commandcenterId, Statuspage statuspage)
        {
            try
            {
                // A post to the collection path returns an int from the response, while the
                // overload below posts to statuspage/{id} and returns nothing.
                var result = await restService.ExecuteWithJsonBodyAsync<int>("statuspage", Method.Post, statuspage, new RestParams("commandcenterId", commandcenterId.ToString()));
                return ProcessResult<int>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task StatuspagePostAsync(int commandcenterId, int statuspageId, Statuspage statuspage)
        {
            try
            {
                var result = await restService.ExecuteWithJsonBodyAsync($"statuspage/{statuspageId}", Method.Post, statuspage, new RestParams("commandcenterId", commandcenterId.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task UnitDeleteAsync(int commandcenterId, int unitId)
        {
            try
            {
                // The unit id goes in the path and the command center id in a parameter.
                var result = await restService.ExecuteAsync($"unit/{unitId}", Method.Delete, new RestParams("commandcenterId", commandcenterId.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<Unit>> UnitGetAsync(int commandcenterId)
        {
            try
            {
                var result = await restService.ExecuteAsync<List<Unit>>("unit", Method.Get, new RestParams("commandcenterId", commandcenterId.ToString()));
                return ProcessResult<List<Unit>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<int> UnitPostAsync(int commandcenterId, Unit unit)
        {
            try
            {
                // A post to the collection path returns an int from the response, while the
                // overload below posts to unit/{id} and returns nothing.
                var result = await restService.ExecuteWithJsonBodyAsync<int>("unit", Method.Post, unit, new RestParams("commandcenterId", commandcenterId.ToString()));
                return ProcessResult<int>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task UnitPostAsync(int commandcenterId, int unitId, Unit unit)
        {
            try
            {
                var result = await restService.ExecuteWithJsonBodyAsync($"unit/{unitId}", Method.Post, unit, new RestParams("commandcenterId", commandcenterId.ToString()));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task UserReportPostAsync(int userId, int byUserId, UserReportReason reason, string text)
        {
            try
            {
                // The reported user is in the path, while the reporting user is passed explicitly
                // as byUserId. reason is sent by its enum member name.
                var result = await restService.ExecuteAsync($"user/{userId}/report", Method.Post, new RestParams("byUserId", byUserId.ToString()), new RestParams("reason", reason.ToString()), new RestParams("text", text));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<string>> MissionPostAsync(int missionId, Mission mission)
        {
            try
            {
                // Unlike the other JSON-body posts, which return an int or nothing, this one
                // returns a list of strings cast from the response.
                var result = await restService.ExecuteWithJsonBodyAsync<List<string>>($"mission/{missionId}", Method.Post, mission);
                return ProcessResult<List<string>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task MissionReleaseAsync(int missionId)
        {
            try
            {
                // Release, reject, revoke and review all post with no parameters to mission/{id}
                // followed by the action name. They differ only in that last segment.
                var result = await restService.ExecuteAsync($"mission/{missionId}/release", Method.Post);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task MissionRejectAsync(int missionId)
        {
            try
            {
                var result = await restService.ExecuteAsync($"mission/{missionId}/reject", Method.Post);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task MissionRevokeAsync(int missionId)
        {
            try
            {
                var result = await restService.ExecuteAsync($"mission/{missionId}/revoke", Method.Post);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task MissionReviewAsync(int missionId)
        {
            try
            {
                var result = await restService.ExecuteAsync($"mission/{missionId}/review", Method.Post);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task MissionDeleteAsync(int missionId)
        {
            try
            {
                // A DELETE on mission/{id}. Deleting a single comment uses the longer comments
                // path below.
                var result = await restService.ExecuteAsync($"mission/{missionId}", Method.Delete);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task MissionCommentDeleteAsync(int missionId, int commentId)
        {
            try
            {
                // Both the mission id and the comment id are in the path, and no parameters are
                // sent.
                var result = await restService.ExecuteAsync($"mission/{missionId}/comments/{commentId}", Method.Delete);
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task MissionCommentPostAsync(int missionId, string text)
        {
            try
            {
                // Only the comment text is sent, as a parameter. The mission id is in the path.
                var result = await restService.ExecuteAsync($"mission/{missionId}/comments", Method.Post, new RestParams("text", text));
                ProcessResult(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<Mission> MissionGetAsync(int missionId)
        {
            try
            {
                var result = await restService.ExecuteAsync<Mission>($"mission/{missionId}", Method.Get);
                return ProcessResult<Mission>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<List<MissionComment>> MissionCommentGetAsync(int missionId)
        {
            try
            {
                // Returns the mission's comments as a list, from the same path that
                // MissionCommentPostAsync posts to.
                var result = await restService.ExecuteAsync<List<MissionComment>>($"mission/{missionId}/comments", Method.Get);
                return ProcessResult<List<MissionComment>>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<string> FileCommandcenterHeaderImageGetAsync(Guid guid)
        {
            try
            {
                // The guid is interpolated with Guid.ToString's default "D" form: 32 hex digits in
                // five hyphen-separated groups. The response is returned cast to string.
                var result = await restService.ExecuteAsync<string>($"file/commandcenter/headerimage/{guid}", Method.Get);
                return ProcessResult<string>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        public async Task<LoginResult> AccountTokenGetAsync(string refreshToken)
        {
            try
            {
                // Sends the refresh token as a parameter on a GET and returns a LoginResult, the
                // same type the credential-based token methods return.
                var result = await restService.ExecuteAsync<LoginResult>("account/token", Method.Get, new RestParams("refreshToken", refreshToken));
                return ProcessResult<LoginResult>(result);
            }
            catch (Exception e)
            {
                throw logonService.HandleException(e);
            }
        }

        /// <summary>
        /// Turns a RestResult into a value or an exception, checking in a fixed order. A successful
        /// result is cast to T. Otherwise ErrorContent wins if it holds any non-whitespace text,
        /// then HttpStatusCode. Only when both are blank does it throw InvalidOperationException.
        /// </summary>
        private T ProcessResult<T>(RestResult rest)
        {
            if (rest.Successful)
            {
                // The cast does not convert values. For value types such as int and bool it
                // unboxes, so a null Result throws instead of giving 0 or false, while Guid? and
                // int? accept null. A Result of a different runtime type also throws.
                return (T)rest.Result;
            }
            else if (!string.IsNullOrWhiteSpace(rest.ErrorContent))
            {
                // The error text becomes the message of a plain Exception and is passed unchanged
                // to the calling method's catch block.
                throw new Exception(rest.ErrorContent);
            }
            else if (!string.IsNullOrWhiteSpace(rest.HttpStatusCode))
            {
                // Reached only when ErrorContent is null, empty or whitespace. For example, an
                // ErrorContent of two spaces falls through to here, and the status code string
                // becomes the exception message.
                throw new Exception(rest.HttpStatusCode);
            }
            else
            {
                // Thrown only when the result is unsuccessful and both strings are blank. Its
                // exception type, not just its message, is what separates this case from a message
                // taken from the server.
                throw new InvalidOperationException("Request failed with empty ErrorContent and HttpStatusCode");
            }
        }

        /// <summary>
        /// Applies the same checks in the same order as the generic overload, but accepts a
        /// successful result without reading Result. That is why the request methods with no return
        /// value use it.
        /// </summary>
        private void ProcessResult(RestResult rest)
        {
            if (rest.Successful)
            {
                return;
            }
            else if (!string.IsNullOrWhiteSpace(rest.ErrorContent))
            {
                throw new Exception(rest.ErrorContent);
            }
            else if (!string.IsNullOrWhiteSpace(rest.HttpStatusCode))
            {
                throw new Exception(rest.HttpStatusCode);
            }
            else
            {
                // Reached when both ErrorContent and HttpStatusCode are null, empty or whitespace.
                // Only the message text differs from the generic overload.
                throw new InvalidOperationException("Request not successful and ErrorContent is null");
            }
        }
    }
}
