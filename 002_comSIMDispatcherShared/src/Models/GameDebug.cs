using System.Collections.Generic;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// Represents a GameDebug.
    /// </summary>
    public class GameDebug
    {
        /// <summary>
        /// Gets or sets the collection of GameDebug units.
        /// </summary>
        public List<GameDebugUnit> Units { get; set; }
        /// <summary>
        /// Gets or sets the collection of GameDebug missions.
        /// </summary>
        public List<GameDebugMissions> Missions { get; set; }

        /// <summary>
        /// Represents a GameDebug unit.
        /// </summary>
        public class GameDebugUnit
        {
            /// <summary>
            /// Gets or sets the name of the unit.
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// Gets or sets the status.
            /// </summary>
            public string Status { get; set; }
            /// <summary>
            /// Gets or sets the current mission.
            /// </summary>
            public string CurrentMission { get; set; }
            /// <summary>
            /// Gets or sets the current patient.
            /// </summary>
            public string CurrentPatient { get; set; }
            /// <summary>
            /// Gets or sets the state.
            /// </summary>
            public string State { get; set; }
            /// <summary>
            /// Gets or sets the target location key (coordinates).
            /// </summary>
            public string TargetLocationKey { get; set; }
        }
        /// <summary>
        /// Represents a GameDebug mission.
        /// </summary>
        public class GameDebugMissions
        {
            /// <summary>
            /// Gets or sets the name of the mission.
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// Gets or sets the state.
            /// </summary>
            public string State { get; set; }
            /// <summary>
            /// Gets or sets the time that already passed for Fire&Rescue missions.
            /// </summary>
            public int CurrentFireAndRescueTick { get; set; }
            /// <summary>
            /// Gets or sets the equipment that has not been used yet.
            /// </summary>
            public string EquipmentNotOnScene { get; set; }
            /// <summary>
            /// Gets or sets the equipment that is already on the scene.
            /// </summary>
            public string EquipmentOnScene { get; set; }
            /// <summary>
            /// Gets or sets the location key (coordinates).
            /// </summary>
            public string LocationKey { get; set; }
            /// <summary>
            /// Gets or sets the location of the mission.
            /// </summary>
            public string Location { get; set; }
            /// <summary>
            /// Gets or sets the destination location of the mission.
            /// </summary>
            public string Destination { get; set; }
        }
    }
}
