/*
 * One task text belonging to a keyword, marked required or optional, with change notification on
 * every property.
 */
using ReactiveUI.Fody.Helpers;
using ReactiveUI;

namespace com.SIMDispatcher.Shared.Models
{
    public class KeywordTask : ReactiveObject
	{
        [Reactive]
        public int Id { get; set; }

        [Reactive]
        public bool IsRequired { get; set; }
        
        [Reactive]
        public string Text { get; set; }
    }
}
