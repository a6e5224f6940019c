/*
 * Holds one user's client preferences as a ReactiveUI object, and each property raises a change
 * notification when it is replaced.
 */
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System.Collections.Generic;

namespace com.SIMDispatcher.Shared.Models
{
    public class UserSettings : ReactiveObject
    {
        [Reactive]
        public int StatusStyle { get; set; }
        /// <summary>
        /// Maps int status keys to hex color strings. Assigning a new dictionary notifies, but
        /// adding or changing entries does not, because Dictionary raises no change events.
        /// </summary>
        [Reactive]
        public Dictionary<int, string> StatusHexColors { get; set; }
        [Reactive]
        public Dictionary<int, string> StatusHexFontColors { get; set; }
        /// <summary>
        /// A plain List, so adding or removing layouts raises no notification, and only assigning a
        /// new list does.
        /// </summary>
        [Reactive]
        public List<UserSettingsWindowLayout> WindowLayouts { get; set; }
        /// <summary>
        /// Each sound setting is a separate string, one for each event kind, with urgent and normal
        /// ringtones kept apart.
        /// </summary>
        [Reactive]
        public string SoundfileRingtone { get; set; }
        [Reactive]
        public string SoundfileRingtoneUrgent { get; set; }
        [Reactive]
        public string SoundfileFire { get; set; }
        [Reactive]
        public string SoundfileReminder { get; set; }
        [Reactive]
        public string SoundfileSpeakrequest { get; set; }
        [Reactive]
        public string SoundfileDispatch { get; set; }
        [Reactive]
        public string SoundfileStatuschange { get; set; }
        [Reactive]
        public string SoundfileRadioIn { get; set; }
        [Reactive]
        public string SoundfileRadioOut { get; set; }
        /// <summary>
        /// Stored next to the int MapProvider selector; the two are not tied together here.
        /// </summary>
        [Reactive]
        public string CustomMapProviderUrl { get; set; }
        [Reactive]
        public int MapProvider { get; set; }
        [Reactive]
        public bool ClearPhoneMessagesOnCallEnd { get; set; }
        [Reactive]
        public bool DisableWindowGis { get; set; }
        [Reactive]
        public string DispolistDataGridOptions { get; set; }
    }
}
