/*
 * Models one call dialog for data binding: a button caption, a question and its list of answers.
 * [Reactive] raises a change notification whenever a property is set.
 */
using System.Collections.ObjectModel;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    public class MissionFireAndRescueCallDialog : ReactiveObject
    {
        [Reactive]
        public string ButtonText { get; set; }
        [Reactive] 
        public string Question { get; set; }
        [Reactive] 
        public ObservableCollection<StringWrapper> Answers { get; set; }
    }
}
