/*
 * Describes one weekly duty window of a unit as a weekday plus start and end hour and minute, each
 * raising a notification when set.
 */
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;

namespace com.SIMDispatcher.Shared.Models
{
    public class UnitDutyperiod : ReactiveObject
    {
        [Reactive]
        public int Id { get; set; }
        [Reactive]
        public DayOfWeek Day { get; set; }
        [Reactive]
        public int HourStart { get; set; }
        [Reactive]
        public int MinuteStart { get; set; }
        [Reactive]
        public int HourEnd { get; set; }
        [Reactive]
        public int MinuteEnd { get; set; }

        public override string ToString()
        {
            // Pads each time part to two digits, so Monday 8:05 to 16:00 prints "Monday 08:05 -
            // 16:00".
            return $"{Day} {HourStart:00}:{MinuteStart:00} - {HourEnd:00}:{MinuteEnd:00}";
        }
    }
}
