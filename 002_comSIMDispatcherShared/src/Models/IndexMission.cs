/*
 * Summary of a mission for listings, holding its identity, author, name, visibility, state,
 * language and score; the [Reactive] attribute has Fody weave change notifications into each
 * setter, so bound views refresh on assignment.
 */
using ReactiveUI.Fody.Helpers;
using ReactiveUI;

namespace com.SIMDispatcher.Shared.Models
{
	public class IndexMission : ReactiveObject
	{
        [Reactive]
        public int Id { get; set; }

        [Reactive]
        public int CreatedByUserId { get; set; }

        [Reactive]
        public string CreatedByUsername { get; set; }

        [Reactive]
        public string Name { get; set; }

        [Reactive]
        public bool IsPublic { get; set; }

        [Reactive]
        public MissionState State { get; set; }

        [Reactive]
        public Language Language { get; set; }

        [Reactive]
        public int Score { get; set; }
    }
}
