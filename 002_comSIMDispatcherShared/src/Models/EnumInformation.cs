namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// Represents an enum information
    /// </summary>
    public class EnumInformation
    {
        /// <summary>
        /// Gets or sets the name of the enum.
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Gets or sets the value of the enum.
        /// </summary>
        public int Number { get; set; }
        /// <summary>
        /// Gets or sets the value name of the enum.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the value description of the enum.
        /// </summary>
        public string Description { get; set; }
    }
}
