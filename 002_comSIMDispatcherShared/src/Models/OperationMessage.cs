/*
 * A timestamped, categorized text message held in an operation's message list.
 */
namespace com.SIMDispatcher.Shared.Models
{
    public class OperationMessage
    {
        public DateTime CreatedOn { get; set; }
        public OperationMessageCategory Category { get; set; }
        public string Text { get; set; }
    }
}
