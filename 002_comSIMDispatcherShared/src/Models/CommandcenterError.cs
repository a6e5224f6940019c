namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// Represents a Commandcenter error.
    /// </summary>
    public class CommandcenterError
    {
        /// <summary>
        /// Gets or sets the error level.
        /// </summary>
        public CommandcenterErrorLevel Level { get; set; }
        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        public string Text { get; set; }
    }
}
