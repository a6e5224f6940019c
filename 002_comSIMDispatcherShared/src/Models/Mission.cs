/*
 * Full mission record: identity, author, language, state, score, an error flag and two option sets
 * whose presence decides the category. Category and ToString are derived from whichever options
 * object is set.
 */
using ReactiveUI.Fody.Helpers;
using ReactiveUI;
using System.Text.Json.Serialization;

namespace com.SIMDispatcher.Shared.Models
{
	public class Mission : ReactiveObject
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
        public Language Language { get; set; }
        
        [Reactive]
        public MissionState State{ get; set; }

        [Reactive]
        public MissionOptionsAmbulance OptionsAmbulance { get; set; }

        [Reactive]
        public MissionOptionsFireAndRescue OptionsFireAndRescue { get; set; }


        [Reactive]
        public int Score { get; set; }
        
        [Reactive]
        public bool HasErrors { get; set; } = false;

        /// <summary>
        /// Not serialized and recomputed on each read. Ambulance options are checked first, so with
        /// both option sets present the category is AmbulanceUrgent; with neither it is Empty.
        /// </summary>
        [JsonIgnore]
        public MissionCategory Category
        {
            get
            {
                if (this.OptionsAmbulance is not null)
                    return MissionCategory.AmbulanceUrgent;

                if (this.OptionsFireAndRescue is not null)
                    return MissionCategory.FireAndRescue;

                return MissionCategory.Empty;
            }
        }

        /// <summary>
        /// Both option strings are appended with nothing between them; with no options the result
        /// is the category name, a colon, a space and the language in parentheses.
        /// </summary>
        public override string ToString()
        {
            return $"{Category}: {(this.OptionsAmbulance != null ? this.OptionsAmbulance.ToString() : "")}{(this.OptionsFireAndRescue is not null ? this.OptionsFireAndRescue.ToString() : "")} ({Language})";
        }
    }
}
