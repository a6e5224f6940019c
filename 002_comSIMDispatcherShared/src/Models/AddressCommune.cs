/*
 * Adds a commune id and name on top of the state level; ToString falls back to an empty string
 * when the name is null.
 */
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    public class AddressCommune : AddressState
    {
        [Reactive]
        public int CommuneId
        {
            get;
            set;
        }

        [Reactive]
        public string CommuneName
        {
            get;
            set;
        }

        public override string ToString()
        {
            return CommuneName ?? "";
        }
    }
}
