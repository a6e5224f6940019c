/*
 * Caller text together with an OnlyIfPatientSpeaking flag; both properties raise change
 * notifications.
 */
using ReactiveUI.Fody.Helpers;
using ReactiveUI;

namespace com.SIMDispatcher.Shared.Models
{
    public class MissionCallerText : ReactiveObject
    {
        [Reactive]
        public string Text { get; set; }
        
        [Reactive]
        public bool OnlyIfPatientSpeaking { get; set; }
    }
}
