using System;
using System.Collections.Generic;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// Represents a GameSync.
    /// </summary>
    public class GameSync
    {
        /// <summary>
        /// Gets or sets the game time.
        /// </summary>
        public DateTime Gametime { get; set; }
        /// <summary>
        /// Gets or sets the game speed.
        /// </summary>
        public int Gamespeed { get; set; }
        /// <summary>
        /// Gets or sets the mission load in %. Not currently used.
        /// </summary>
        public int ReduceMissionload { get; set; }
        /// <summary>
        /// Gets or sets the Workplaces.
        /// </summary>
        public List<Workplace> Workplaces { get; set; }
        /// <summary>
        /// Gets or sets the Operations.
        /// </summary>
        public List<Operation> Operations { get; set; }
        /// <summary>
        /// Gets or sets the IncomingCalls.
        /// </summary>
        public List<IncomingCall> IncomingCalls { get; set; }
        /// <summary>
        /// Gets or sets the Units.
        /// </summary>
        public List<SessionSyncUnitdetails> Unitdetails { get; set; }
    }
}
