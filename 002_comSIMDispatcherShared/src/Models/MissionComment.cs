/*
 * Holds one comment on a mission, linked by MissionId, with the author's Id, role and username and
 * a creation time; each property raises change notifications through its Fody-woven [Reactive]
 * setter.
 */
using ReactiveUI.Fody.Helpers;
using ReactiveUI;
using System;

namespace com.SIMDispatcher.Shared.Models
{
	public class MissionComment : ReactiveObject
	{
        [Reactive]
        public int Id { get; set; }

        [Reactive]
        public int MissionId { get; set; }

        [Reactive]
        public int CreatedByUserId { get; set; }
        
        [Reactive]
        public string CreatedByUserRole { get; set; }
        
        [Reactive]
        public string Text { get; set; }
        
        [Reactive]
        public DateTime CreatedOn { get; set; }

        [Reactive]
        public string CreatedByUsername { get; set; }
    }
}
