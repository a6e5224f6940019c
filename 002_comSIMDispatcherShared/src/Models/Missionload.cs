/*
 * Models a mission load entry: an amount per hour for one mission category, linked to an id and a
 * command center id. All properties are reactive, and the numeric ones default to zero.
 */
using System.ComponentModel;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    public class Missionload : ReactiveObject
    {
        [Reactive]
        public int Id { get; set; } = 0;
        [Reactive]
        public int CommandcenterId { get; set; } = 0;
        [Category("Allgemein"), DisplayName("Kategorie")]
        [Reactive]
        public MissionCategory Category { get; set; }
        [Category("Allgemein"), DisplayName("Stunde")]
        [Reactive]
        public int Hour { get; set; } = 0;
        
        [Category("Allgemein"), DisplayName("Menge")]
        [Reactive]
        public int Amount { get; set; } = 0;

        /// <summary>
        /// With Hour 3 and Amount 5, this returns "&lt;category&gt; - Hour 3 - Amount 5". Id and
        /// CommandcenterId are left out.
        /// </summary>
        public override string ToString()
        {
            return $"{Category} - Hour {Hour} - Amount {Amount}";
        }
    }
}
