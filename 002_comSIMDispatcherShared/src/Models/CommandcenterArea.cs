using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// A district entry of a command center. The [Reactive] properties raise change notifications
    /// through ReactiveUI, so bound client views update when any value is set.
    /// </summary>
    public class CommandcenterArea : ReactiveObject
    {
        /// <summary>
        /// Gets or sets the unique identifier for the area.
        /// </summary>
        [Reactive] public int Id { get; set; }
        /// <summary>
        /// Gets or sets the unique identifier representing the district associated with this instance.
        /// </summary>
        [Reactive] public int DistrictId { get; set; }
        /// <summary>
        /// Gets or sets the name of the district associated with this entity.
        /// </summary>
        [Reactive] public string DistrictName { get; set; }
        /// <summary>
        /// Gets or sets the ZIP code for the district.
        /// </summary>
        [Reactive] public string DistrictZip { get; set; }
        /// <summary>
        /// Gets or sets the phone prefix for the district.
        /// </summary>
        [Reactive] public string DistrictPhonePrefix { get; set; }
        /// <summary>
        /// Gets or sets a value indicating how much the missions should be increased.
        /// </summary>
        [Reactive] public int Increase { get; set; }
        /// <summary>
        /// Gets or sets the collection of dispatch group names associated with this instance.
        /// </summary>
        [Reactive] public string DispatchGroups { get; set; }
    }
}
