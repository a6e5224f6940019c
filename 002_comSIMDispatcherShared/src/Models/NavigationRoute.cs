/*
 * Describes a driving route for serialization: totals, start and end coordinate pairs, and ordered
 * steps. The cache key and the per-step drive progress flags are JSON-ignored, so they exist only
 * in memory.
 */
using System.Text.Json.Serialization;

namespace com.SIMDispatcher.Shared.Models
{
    public class NavigationRoute
    {
        public List<Step> Steps { get; set; }
        public double Distance { get; set; }
        public double Duration { get; set; }
        public DateTime DriveOffAt { get; set; }
        public double[] Start { get; set; }
        public double[] End { get; set; }

        /// <summary>
        /// Rounds both pairs to five decimals so near-identical routes share a key, e.g. Start
        /// {8.123456, 47.1} gives "8.12346,47.1"; a null or non-two-element array yields "SKIP".
        /// </summary>
        [JsonIgnore] public string CacheKey =>
            Start != null && Start.Length == 2 && End != null && End.Length == 2
                ? $"NavigationRoute_{Math.Round(Start[0], 5)},{Math.Round(Start[1], 5)};{Math.Round(End[0], 5)},{Math.Round(End[1], 5)}"
                : "SKIP";

        public class Step
        {
            public double Duration { get; set; }
            public double Distance { get; set; }
            public double[] Coordinates { get; set; }
            public string Name { get; set; }

            [JsonIgnore] public bool DriveStarted { get; set; } = false;

            [JsonIgnore] public DateTime? DriveStartedOn { get; set; } = null;
            [JsonIgnore] public bool DriveArrived { get; set; } = false;

            public override string ToString()
            {
                return $"{Name} ({(Duration < 60 ? Duration + " sec." : Math.Round(Duration / 60, 2) + " min.")} - {(Distance < 1000 ? Distance + " m." : Math.Round(Distance / 1000, 2) + " km.")})";
            }
        }


        public override string ToString()
        {
            // Needs at least one step, since it reads the first and last step names; durations
            // under 60 print as seconds, otherwise as minutes, e.g. 150 becomes 2.5 min.
            return
                $"{Steps[0].Name} --> {Steps[^1].Name} ({(Duration < 60 ? Duration + " sec." : Math.Round(Duration / 60, 2) + " min.")} - {(Distance < 1000 ? Distance + " m." : Math.Round(Distance / 1000, 2) + " km.")})";
        }
    }
}
