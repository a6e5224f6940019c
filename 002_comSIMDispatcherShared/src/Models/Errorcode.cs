/*
 * Defines the numeric error codes 0 to 68 and ties each one to display text. Every member carries
 * a DisplayAttribute whose Description is the member's own name, taken with nameof from a property
 * of ErrorcodeLocalization, and whose ResourceType is that class. DisplayAttribute.GetDescription
 * then reads that static property at run time, so the text shown comes from the localization class
 * and not from the name string itself. Because nameof is checked at compile time, removing or
 * renaming a localization property without updating the matching member here stops the build.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using com.SIMDispatcher.Shared.Localization;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// Every member has a written-out value, so moving a line changes no number, but changing a
    /// number changes what an integer already in use decodes to. The underlying type is int and
    /// there is no Flags attribute, so a bitwise combination has no defined meaning of its own. For
    /// example, NoInternetConnection | DatabaseError is 3 | 4 = 7, which reads as NoPermission. A
    /// new member needs an unused number, and the next free one is 69.
    /// </summary>
    public enum Errorcode
    {
        /// <summary>
        /// UnknownError is 0 and therefore default(Errorcode), so a field or array element that is
        /// never assigned reads as UnknownError.
        /// </summary>
        [Display(Description = nameof(ErrorcodeLocalization.UnknownError), ResourceType = typeof(ErrorcodeLocalization))] UnknownError = 0,
        /// <summary>
        /// For each member, nameof only proves that a member of that name exists on
        /// ErrorcodeLocalization. GetDescription also needs it to be a public static string
        /// property, and otherwise throws InvalidOperationException instead of returning text.
        /// </summary>
        [Display(Description = nameof(ErrorcodeLocalization.InternalServerError), ResourceType = typeof(ErrorcodeLocalization))] InternalServerError = 1,
        /// <summary>
        /// Only Description is set on these attributes, so GetName and GetShortName return null
        /// here, and code that wants the text must call GetDescription.
        /// </summary>
        [Display(Description = nameof(ErrorcodeLocalization.ServerNotAvailable), ResourceType = typeof(ErrorcodeLocalization))] ServerNotAvailable = 2,
        [Display(Description = nameof(ErrorcodeLocalization.NoInternetConnection), ResourceType = typeof(ErrorcodeLocalization))] NoInternetConnection = 3,
        [Display(Description = nameof(ErrorcodeLocalization.DatabaseError), ResourceType = typeof(ErrorcodeLocalization))] DatabaseError = 4,
        [Display(Description = nameof(ErrorcodeLocalization.OnlyAvailableAtProduction), ResourceType = typeof(ErrorcodeLocalization))] OnlyAvailableAtProduction = 5,
        [Display(Description = nameof(ErrorcodeLocalization.RequestedDataNotFound), ResourceType = typeof(ErrorcodeLocalization))] RequestedDataNotFound = 6,
        [Display(Description = nameof(ErrorcodeLocalization.NoPermission), ResourceType = typeof(ErrorcodeLocalization))] NoPermission = 7,
        [Display(Description = nameof(ErrorcodeLocalization.RequestIncomplete), ResourceType = typeof(ErrorcodeLocalization))] RequestIncomplete = 8,
        [Display(Description = nameof(ErrorcodeLocalization.CredentialsInvalid), ResourceType = typeof(ErrorcodeLocalization))] CredentialsInvalid = 9,
        [Display(Description = nameof(ErrorcodeLocalization.TokenInvalid), ResourceType = typeof(ErrorcodeLocalization))] TokenInvalid = 10,
        [Display(Description = nameof(ErrorcodeLocalization.TokenExpired), ResourceType = typeof(ErrorcodeLocalization))] TokenExpired = 11,
        [Display(Description = nameof(ErrorcodeLocalization.AccountLocked), ResourceType = typeof(ErrorcodeLocalization))] AccountLocked = 12,
        [Display(Description = nameof(ErrorcodeLocalization.PasswordInsecure), ResourceType = typeof(ErrorcodeLocalization))] PasswordInsecure = 13,
        [Display(Description = nameof(ErrorcodeLocalization.RegistrationNotAvailable), ResourceType = typeof(ErrorcodeLocalization))] RegistrationNotAvailable = 14,
        [Display(Description = nameof(ErrorcodeLocalization.EmailInUse), ResourceType = typeof(ErrorcodeLocalization))] EmailInUse = 15,
        [Display(Description = nameof(ErrorcodeLocalization.UsernameNotAvailable), ResourceType = typeof(ErrorcodeLocalization))] UsernameNotAvailable = 16,
        [Display(Description = nameof(ErrorcodeLocalization.FormatInvalidEmail), ResourceType = typeof(ErrorcodeLocalization))] FormatInvalidEmail = 17,
        [Display(Description = nameof(ErrorcodeLocalization.FormatInvalidUsername), ResourceType = typeof(ErrorcodeLocalization))] FormatInvalidUsername = 18,
        [Display(Description = nameof(ErrorcodeLocalization.FormatInvalidFirstName), ResourceType = typeof(ErrorcodeLocalization))] FormatInvalidFirstName = 19,
        [Display(Description = nameof(ErrorcodeLocalization.FormatInvalidLastName), ResourceType = typeof(ErrorcodeLocalization))] FormatInvalidLastName = 20,
        [Display(Description = nameof(ErrorcodeLocalization.InvalidRealmSecret), ResourceType = typeof(ErrorcodeLocalization))] InvalidRealmSecret = 21,
             
        /// <summary>
        /// The blank line above does not affect numbering: NoRealmAvailable is explicitly 22,
        /// directly after InvalidRealmSecret at 21.
        /// </summary>
        [Display(Description = nameof(ErrorcodeLocalization.NoRealmAvailable), ResourceType = typeof(ErrorcodeLocalization))] NoRealmAvailable = 22,
        [Display(Description = nameof(ErrorcodeLocalization.ErrorDuringSessionRequest), ResourceType = typeof(ErrorcodeLocalization))] ErrorDuringSessionRequest = 23,
        [Display(Description = nameof(ErrorcodeLocalization.DuplicateSession), ResourceType = typeof(ErrorcodeLocalization))] DuplicateSession = 24,
        [Display(Description = nameof(ErrorcodeLocalization.SessionNotExisting), ResourceType = typeof(ErrorcodeLocalization))] SessionNotExisting = 25,
        [Display(Description = nameof(ErrorcodeLocalization.RealmNotAvailable), ResourceType = typeof(ErrorcodeLocalization))] RealmNotAvailable = 26,
        [Display(Description = nameof(ErrorcodeLocalization.UserNotExisting), ResourceType = typeof(ErrorcodeLocalization))] UserNotExisting = 27,
        [Display(Description = nameof(ErrorcodeLocalization.UserNotChanged), ResourceType = typeof(ErrorcodeLocalization))] UserNotChanged = 28,
        [Display(Description = nameof(ErrorcodeLocalization.PasswordResetCodeInvalid), ResourceType = typeof(ErrorcodeLocalization))] PasswordResetCodeInvalid = 29,
        [Display(Description = nameof(ErrorcodeLocalization.MaxPlayerLimitReached), ResourceType = typeof(ErrorcodeLocalization))] MaxPlayerLimitReached = 30,
        [Display(Description = nameof(ErrorcodeLocalization.InvalidGamekey), ResourceType = typeof(ErrorcodeLocalization))] InvalidGamekey = 31,
        [Display(Description = nameof(ErrorcodeLocalization.OldPasswordWrong), ResourceType = typeof(ErrorcodeLocalization))] OldPasswordWrong = 32,
        /// <summary>
        /// The numbers run from 0 to 68 with no gaps and no repeats, so each integer in that range
        /// maps to exactly one member, and Enum.GetName returns one name for it.
        /// </summary>
        [Display(Description = nameof(ErrorcodeLocalization.AlreadyUpgraded), ResourceType = typeof(ErrorcodeLocalization))] AlreadyUpgraded = 33,
        [Display(Description = nameof(ErrorcodeLocalization.TrialExpired), ResourceType = typeof(ErrorcodeLocalization))] TrialExpired = 34,
        [Display(Description = nameof(ErrorcodeLocalization.CanNotRemoveUnitsAssigned), ResourceType = typeof(ErrorcodeLocalization))] CanNotRemoveUnitsAssigned = 35,
        [Display(Description = nameof(ErrorcodeLocalization.DuplicateKeyword), ResourceType = typeof(ErrorcodeLocalization))] DuplicateKeyword = 36,
        [Display(Description = nameof(ErrorcodeLocalization.DuplicatePoi), ResourceType = typeof(ErrorcodeLocalization))] DuplicatePoi = 37,
        [Display(Description = nameof(ErrorcodeLocalization.DuplicateUnit), ResourceType = typeof(ErrorcodeLocalization))] DuplicateUnit = 38,
        [Display(Description = nameof(ErrorcodeLocalization.CommandcenterAddressRequired), ResourceType = typeof(ErrorcodeLocalization))] CommandcenterAddressRequired = 39,
        [Display(Description = nameof(ErrorcodeLocalization.MissionNotSaveable), ResourceType = typeof(ErrorcodeLocalization))] MissionNotSaveable = 40,
        [Display(Description = nameof(ErrorcodeLocalization.WrongMissionState), ResourceType = typeof(ErrorcodeLocalization))] WrongMissionState = 41,
        [Display(Description = nameof(ErrorcodeLocalization.MissionNotReviewable), ResourceType = typeof(ErrorcodeLocalization))] MissionNotReviewable = 42,
        [Display(Description = nameof(ErrorcodeLocalization.MissionScoreToLow), ResourceType = typeof(ErrorcodeLocalization))] MissionScoreToLow = 43,
        [Display(Description = nameof(ErrorcodeLocalization.AddressNotExisting), ResourceType = typeof(ErrorcodeLocalization))] AddressNotExisting = 44,
        [Display(Description = nameof(ErrorcodeLocalization.TextRequiredIfRatingLow), ResourceType = typeof(ErrorcodeLocalization))] TextRequiredIfRatingLow = 45,
        [Display(Description = nameof(ErrorcodeLocalization.PoiLimitReached), ResourceType = typeof(ErrorcodeLocalization))] PoiLimitReached = 46,
        [Display(Description = nameof(ErrorcodeLocalization.ChangeUsernameNotAllowed), ResourceType = typeof(ErrorcodeLocalization))] ChangeUsernameNotAllowed = 47,
        [Display(Description = nameof(ErrorcodeLocalization.ClientVersionOutdated), ResourceType = typeof(ErrorcodeLocalization))] ClientVersionOutdated = 48,
        /// <summary>
        /// Enum.ToString and Enum.Parse work with member names, so renaming a member changes its
        /// text form even though its number stays the same. Wherever codes are kept as text, the
        /// names count as much as the numbers.
        /// </summary>
        [Display(Description = nameof(ErrorcodeLocalization.AuthenticationFailed), ResourceType = typeof(ErrorcodeLocalization))] AuthenticationFailed = 49,
        [Display(Description = nameof(ErrorcodeLocalization.NotMemberOfAnySession), ResourceType = typeof(ErrorcodeLocalization))] NotMemberOfAnySession = 50,
        [Display(Description = nameof(ErrorcodeLocalization.NoSessionJoined), ResourceType = typeof(ErrorcodeLocalization))] NoSessionJoined = 51,
        [Display(Description = nameof(ErrorcodeLocalization.CommandcenterIsNotPlayable), ResourceType = typeof(ErrorcodeLocalization))] CommandcenterIsNotPlayable = 52,
        [Display(Description = nameof(ErrorcodeLocalization.FileFormatNotSupported), ResourceType = typeof(ErrorcodeLocalization))] FileFormatNotSupported = 53,
        [Display(Description = nameof(ErrorcodeLocalization.FileToLarge), ResourceType = typeof(ErrorcodeLocalization))] FileToLarge = 54,
        [Display(Description = nameof(ErrorcodeLocalization.RadiogroupNotFound), ResourceType = typeof(ErrorcodeLocalization))] RadiogroupNotFound = 55,
        [Display(Description = nameof(ErrorcodeLocalization.PoiNotFound), ResourceType = typeof(ErrorcodeLocalization))] PoiNotFound = 56,
        [Display(Description = nameof(ErrorcodeLocalization.PoiPickupNotFound), ResourceType = typeof(ErrorcodeLocalization))] PoiPickupNotFound = 57,
        [Display(Description = nameof(ErrorcodeLocalization.FullversionRequired), ResourceType = typeof(ErrorcodeLocalization))] FullversionRequired = 58,
        [Display(Description = nameof(ErrorcodeLocalization.MyWorkplaceNotFound), ResourceType = typeof(ErrorcodeLocalization))] MyWorkplaceNotFound = 59,
        [Display(Description = nameof(ErrorcodeLocalization.IncomingCallNotFound), ResourceType = typeof(ErrorcodeLocalization))] IncomingCallNotFound = 60,
        [Display(Description = nameof(ErrorcodeLocalization.IncomingCallInWrongState), ResourceType = typeof(ErrorcodeLocalization))] IncomingCallInWrongState = 61,
        [Display(Description = nameof(ErrorcodeLocalization.IncomingCallBindToOtherWorkplace), ResourceType = typeof(ErrorcodeLocalization))] IncomingCallBindToOtherWorkplace = 62,
        [Display(Description = nameof(ErrorcodeLocalization.AccountEmailUnverified), ResourceType = typeof(ErrorcodeLocalization))] AccountEmailUnverified = 63,
        [Display(Description = nameof(ErrorcodeLocalization.OperationVersionTooOld), ResourceType = typeof(ErrorcodeLocalization))] OperationVersionTooOld = 64,
        [Display(Description = nameof(ErrorcodeLocalization.OperationCannotBeLocked), ResourceType = typeof(ErrorcodeLocalization))] OperationCannotBeLocked = 65,
        [Display(Description = nameof(ErrorcodeLocalization.SessionLocked), ResourceType = typeof(ErrorcodeLocalization))] SessionLocked = 66,
        /// <summary>
        /// Display text is read by reflection on the named field, as in
        /// typeof(Errorcode).GetField(value.ToString()). For 67 that finds the field
        /// RadiogroupOwnerOnly. An unnamed value such as 69 formats as "69", finds no field, and so
        /// yields no attribute.
        /// </summary>
        [Display(Description = nameof(ErrorcodeLocalization.RadiogroupOwnerOnly), ResourceType = typeof(ErrorcodeLocalization))] RadiogroupOwnerOnly = 67,
        /// <summary>
        /// This is the highest assigned value. Any integer outside 0 to 68 still converts to
        /// Errorcode but matches no member and has no Display text.
        /// </summary>
        [Display(Description = nameof(ErrorcodeLocalization.RescueOnly), ResourceType = typeof(ErrorcodeLocalization))] RescueOnly = 68,

    }
}
