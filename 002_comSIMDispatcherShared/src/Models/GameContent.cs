using System.Collections.Generic;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// Represents a GameContent
    /// </summary>
    public class GameContent
    {
        /// <summary>
        /// Gets or sets the Commandcenter.
        /// </summary>
        public Commandcenter Commandcenter { get; set; }
        /// <summary>
        /// Gets or sets the Keywords.
        /// </summary>
        public List<Keyword> Keywords { get; set; }
        /// <summary>
        /// Gets or sets the Pois.
        /// </summary>
        public List<Poi> Pois { get; set; }
        /// <summary>
        /// Gets or sets the Radiogroups.
        /// </summary>
        public List<Radiogroup> Radiogroups { get; set; }
        /// <summary>
        /// Gets or sets the Statuspages.
        /// </summary>
        public List<Statuspage> Statuspages { get; set; }
        /// <summary>
        /// Gets or sets the Units.
        /// </summary>
        public List<Unit> Units { get; set; }
        /// <summary>
        /// Gets or sets the PhoneBookEntries.
        /// </summary>
        public List<PhoneBookEntry> PhoneBookEntries { get; set; }
    }
}
