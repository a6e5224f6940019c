/*
 * Models one numbered phase of a fire and rescue mission, holding its situation report texts and
 * the equipment it requires. Each property set raises a reactive change notification.
 */
using System.Collections.ObjectModel;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    public class MissionFireAndRescuePhase : ReactiveObject
    {
        [Reactive]
        public int Number { get; set; }
        [Reactive] 
        public ObservableCollection<StringWrapper> SituationReports { get; set; }
        [Reactive] 
        public ObservableCollection<MissionRequiredEquipment> RequiredEquipments { get; set; }
    }
}
