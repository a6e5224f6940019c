/*
 * Declares the asynchronous account, commandcenter, session, friend, gamekey, user and mission
 * calls of one bridge object, plus three synchronous setup members: Initialize with a base URL,
 * PatchHeader with a key and value, and SetService with a LogonService. Every other member returns
 * a Task, and most reads return nullable results, so callers await each call and must handle null.
 * Model objects such as Unit or Keyword are passed in whole, and lists or single model objects
 * come back.
 */
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using GARVAZA.Shared.Models;

namespace com.SIMDispatcher.Shared.Implementations
{
    public interface ILogonBridge
    {
        Task AccountPasswordForgotGetAsync(string email);
        Task AccountPasswordRecoverPostAsync(string passwordResetCode, string email, string password);
        /// <summary>
        /// Of the two token calls, only this one takes credentials, along with version, os and
        /// client strings, while the Get variant takes nothing. Both return a non-nullable
        /// LoginResult, unlike most reads here.
        /// </summary>
        Task<LoginResult> AccountUserAccessTokenPostAsync(string email, string password, string version, string os, string client);
        Task<LoginResult> AccountUserAccessTokenGetAsync();
        Task AccountRegisterPostAsync(string username, string email, string firstName, string lastName, string password);
        Task AccountSettingsPostAsync(UserSettings userSettings);
        Task<bool> AccountTrialPostAsync(string hardwareId);
        /// <summary>
        /// Personal access tokens are read as a nullable list, created from a lifetime in days and
        /// a description that may be null, and deleted by an int id. Creation returns a nullable
        /// string rather than an int id.
        /// </summary>
        Task<List<PersonalAccessToken>?> AccountPersonalAccessTokenGetAsync();
        Task<string?> AccountPersonalAccessTokenPostAsync(int expiresInDays, string? description);
        Task AccountPersonalAccessTokenDeleteAsync(int id);
        Task CommandcenterAdminDeleteAsync(int commandcenterId, int removeUserId);
        Task CommandcenterAdminPostAsync(int commandcenterId, string addUsername);
        Task CommandcenterDeleteAsync(int commandcenterId);
        Task CommandcenterPostAsync(int commandcenterId, Commandcenter commandcenter);
        Task CommandcenterReviewDeleteAsync(int commandcenterId, int reviewId);
        Task CommandcenterReviewDeleteAsync(int commandcenterId);
        Task CommandcenterReviewPostAsync(int commandcenterId, int stars, string text);
        Task FriendDeleteAsync(int friendId);
        Task FriendrequestAcceptPostAsync(int requestId);
        Task FriendrequestDeclinePostAsync(int requestId);
        Task FriendrequestPostAsync(string username);
        Task GamekeyUsePostAsync(string key);
        Task HelloGetAsync();
        Task KeywordDeleteAsync(int commandcenterId, int keywordId);
        Task KeywordPostAsync(int commandcenterId, int keywordId, Keyword keyword);
        Task MissionloadDeleteAsync(int commandcenterId, int missionloadId);
        Task MissionloadPostAsync(int commandcenterId, int missionloadId, Missionload missionload);
        Task PoiDeleteAsync(int commandcenterId, int poiId);
        Task RadiogroupDeleteAsync(int commandcenterId, int radiogroupId);
        Task RadiogroupPostAsync(int commandcenterId, int radiogroupId, Radiogroup radiogroup);
        Task SessionDeleteAsync(int sessionId);
        Task SessionJoinPostAsync(int sessionId);
        Task SessionLeavePostAsync();
        /// <summary>
        /// ptr = default is false for a bool, so callers that omit it pass false.
        /// </summary>
        Task SessionPostAsync(int commandcenterId, int realmCountry, int reduceMissionload, DateTime gametimeStart, bool ptr = default);
        Task StatuspageDeleteAsync(int commandcenterId, int statuspageId);
        Task StatuspagePostAsync(int commandcenterId, int statuspageId, Statuspage statuspage);
        Task UnitDeleteAsync(int commandcenterId, int unitId);
        Task UnitPostAsync(int commandcenterId, int unitId, Unit unit);
        Task UserReportPostAsync(int userId, int byUserId, UserReportReason reason, string text);
        Task<Commandcenter?> CommandcenterGetAsync(int commandcenterId);
        Task<Commandcenter?> CommandcenterSpotlightGetAsync();
        Task<GamekeyType> GamekeyValidateGetAsync(string key);
        /// <summary>
        /// Seven kinds, Commandcenter, Keyword, Missionload, Poi, Radiogroup, Statuspage and Unit,
        /// each have two Post overloads: the one given an existing id returns no value, and the one
        /// without an id returns an int. Commandcenter's id-less overload takes a Country, a
        /// category and a name instead of a Commandcenter object.
        /// </summary>
        Task<int> CommandcenterPostAsync(Country country, CommandcenterCategory category, string name);
        Task<int> KeywordPostAsync(int commandcenterId, Keyword keyword);
        Task<int> MissionloadPostAsync(int commandcenterId, Missionload missionload);
        Task PoiPostAsync(int commandcenterId, int poiId, Poi poi);
        Task<int> PoiPostAsync(int commandcenterId, Poi poi);
        Task<int> RadiogroupPostAsync(int commandcenterId, Radiogroup radiogroup);
        Task<int> StatuspagePostAsync(int commandcenterId, Statuspage statuspage);
        Task<int> UnitPostAsync(int commandcenterId, Unit unit);
        /// <summary>
        /// The address lookups chain by parameter: states by Country, communes by stateId, cities
        /// by communeId, districts by cityId and addresses by districtId, one level per call.
        /// </summary>
        Task<List<Address>?> AddressAddressesGetAsync(int districtId);
        Task<List<AddressCity>?> AddressCitiesGetAsync(int communeId);
        Task<List<AddressCommune>?> AddressCommunesGetAsync(int stateId);
        Task<List<AddressDistrict>?> AddressDistrictsGetAsync(int cityId);
        Task<List<AddressState>?> AddressStateGetAsync(Country country);
        Task<List<AddressState>?> AddressStatesGetAsync(Country country);
        Task<List<CommandcenterAdmin>?> CommandcenterAdminGetAsync(int commandcenterId);
        /// <summary>
        /// Takes the image as a base64 string and returns a nullable Guid, the type
        /// FileCommandcenterHeaderImageGetAsync takes, which in turn returns a nullable string.
        /// </summary>
        Task<Guid?> CommandcenterHeaderImagePostAsync(int commandcenterId, string headerImageBase64);
        Task<List<CommandcenterReview>?> CommandcenterReviewGetAsync(int commandcenterId);
        Task<List<Friend>?> FriendGetAsync();
        Task<List<Friendrequest>?> FriendrequestGetAsync();
        Task<List<Keyword>?> KeywordGetAsync(int commandcenterId);
        Task<List<Location>?> CommandcenterAddressLocationGetAsync(int commandcenterId);
        Task<List<Missionload>?> MissionloadGetAsync(int commandcenterId);
        Task<List<Poi>?> PoiGetAsync(int commandcenterId);
        Task<List<Radiogroup>?> RadiogroupGetAsync(int commandcenterId);
        Task<List<Session>?> SessionGetAsync();
        Task<int?> SessionCurrentGetAsync();
        Task<List<Statuspage>?> StatuspageGetAsync(int commandcenterId);
        Task<List<Unit>?> UnitGetAsync(int commandcenterId);
        Task<Motd?> MotdGetAsync();
        Task MotdPostAsync(string title, string text);
        /// <summary>
        /// Every parameter is optional, so a bare call passes page 1, itemsPerPage 0, empty search
        /// terms and state, and false for both filters. The result is a nullable PList.
        /// </summary>
        Task<PList<IndexCommandcenter>?> CommandcenterIndexGetAsync(int page = 1, int itemsPerPage = 0, string searchTerms = "", string state = "", bool onlyRecommended = false, bool onlyWithAdminRights = false);
        Task<Session?> SessionGetAsync(int sessionId);
        Task CommandcenterRecommendedPostAsync(int commandcenterId, bool isRecommended);
        /// <summary>
        /// Every parameter defaults to null, so callers can name only the ones they pass, for
        /// example AccountPostAsync(email: newEmail).
        /// </summary>
        Task<User?> AccountPostAsync(string? email = null, string? firstName = null, string? lastName = null, string? username = null, string? oldPassword = null, string? newPassword = null);
        Task<UserSettings?> AccountSettingsGetAsync();
        void Initialize(string baseUrl);
        void PatchHeader(string key, string value);
        void SetService(LogonService service);
        Task<User?> UserFindGetAsync(string email, string username);
        Task UserExtendtrialPostAsync(int userId);
        Task UserPasswordPostAsync(int userId, string newPassword, bool sendEmailWithPassword);
        Task UserLockPostAsync(int userId, DateTime? lockUntilUtc);
        Task UserDeleteAsync(int userId);
        /// <summary>
        /// Takes the same GamekeyType that GamekeyValidateGetAsync returns, plus an amount and a
        /// remark, and returns a nullable list of strings.
        /// </summary>
        Task<List<string>?> GamekeyGenerateAsync(GamekeyType type, int amount, string remark);
        Task GamekeyDeleteAsync(string key);
        Task<GamekeyInfo?> GamekeyInfoGetAsync(string key);
        Task<List<string>?> MissionPostAsync(int missionId, Mission mission);
        /// <summary>
        /// These five mission calls take only a missionId and return no value.
        /// </summary>
        Task MissionReleaseAsync(int missionId);
        Task MissionRejectAsync(int missionId);
        Task MissionRevokeAsync(int missionId);
        Task MissionReviewAsync(int missionId);
        Task MissionDeleteAsync(int missionId);
        Task MissionCommentDeleteAsync(int missionId, int commentId);
        Task MissionCommentPostAsync(int missionId, string text);
        Task<Mission?> MissionGetAsync(int missionId);
        Task<List<MissionComment>?> MissionCommentGetAsync(int missionId);
        Task<string?> FileCommandcenterHeaderImageGetAsync(Guid guid);
    }
}
