using System.Text.Json;

namespace com.SIMDispatcher.Shared.Models
{
    /// <summary>
    /// Represents an error.
    /// </summary>
    public class ErrorResponse
    {
        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        public Errorcode Error { get; set; }
        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        public string Message { get; set; }
        
        /// <summary>
        /// Returns a string representation of this <see cref="ErrorResponse"/>.
        /// </summary>
        /// <returns>A string containing <see cref="Error"/> and <see cref="Message"/>.</returns>
        public override string ToString()
        {
            // Serializes the whole object with default System.Text.Json options, so the result is
            // JSON holding Error and Message rather than plain text, which suits logging and
            // forwarding.
            return JsonSerializer.Serialize(this);
        }
    }
}
