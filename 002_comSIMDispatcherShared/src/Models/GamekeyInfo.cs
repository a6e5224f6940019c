using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// Represents a GamekeyInfo
    /// </summary>
    public class GamekeyInfo : ReactiveObject
    {
        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        [Reactive] public int Id { get; set; }
        /// <summary>
        /// Gets or sets the mdoe.
        /// </summary>
        [Reactive] public GamekeyType Type { get; set; }
        /// <summary>
        /// Gets or sets the remark.
        /// </summary>
        [Reactive] public string Remark { get; set; }
        /// <summary>
        /// Gets or sets whether it has been used or not.
        /// </summary>
        [Reactive] public bool Used { get; set; }
        /// <summary>
        /// Gets or sets the Id of the user. Only set when it has been used.
        /// </summary>
        [Reactive] public int? UsedByUserId { get; set; }
        /// <summary>
        /// Gets or sets the Username of the user. Only set when it has been used.
        /// </summary>
        [Reactive] public string UsedByUserUsername { get; set; }
        /// <summary>
        /// Gets or sets the Email of the user. Only set when it has been used.
        /// </summary>
        [Reactive] public string UsedByUserEmail { get; set; }
        /// <summary>
        /// Gets or sets whether the key has been revoked. Only set when it has been used.
        /// </summary>
        [Reactive] public bool? Revoked { get; set; }
        /// <summary>
        /// Gets or sets whether the key has been deleted. Only set when it has been used.
        /// </summary>
        [Reactive] public bool Deleted { get; set; }
        /// <summary>
        /// Gets or sets the date of creation.
        /// </summary>
        [Reactive] public DateTime CreatedOn { get; set; }
        /// <summary>
        /// Overrides the string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The first line always holds id, type and remark. For example Id 5, a type value and
            // remark "Promo" read "Id #5 (type) - Promo".
            var res = $"Id #{Id} ({Type}) - {Remark}";
            // The user details are added only when Used is true. The user fields are expected to
            // be set then, and null values would print as empty text.
            if (Used)
            {
                res += Environment.NewLine + $"Used by User-Id #{UsedByUserId} ({UsedByUserUsername}) - {UsedByUserEmail}";
            }
            // The status line appears when the key is deleted or when Revoked holds any value. A
            // Revoked of false still prints "Not Revoked", while null together with Deleted false
            // prints nothing.
            if (Deleted || Revoked.HasValue)
            {
                // Deleted adds its own word before the revoke state. Deleted true with Revoked
                // null gives "Deleted Not Revoked".
                res += Environment.NewLine + $"{ (Deleted ? "Deleted " : "")}{ (Revoked.HasValue && Revoked.Value ? "Revoked" : "Not Revoked")}";
            }
            return res;
        }
    }
}
