/*
 * Root of the address chain: a ReactiveObject with country, state id and state name, so every
 * derived level inherits these fields and their change notifications.
 */
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    public class AddressState : ReactiveObject
    {
        [Reactive]
        public Country Country
        {
            get;
            set;
        }

        [Reactive]
        public int StateId
        {
            get;
            set;
        }

        [Reactive]
        public string StateName
        {
            get;
            set;
        }

        public override string ToString()
        {
            return StateName ?? "";
        }
    }
}
