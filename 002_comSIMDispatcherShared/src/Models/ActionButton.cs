/*
 * Plain data holder for a button: its id, display text, icon and commandcenter id.
 */
namespace com.SIMDispatcher.Shared.Models
{
    public class ActionButton
    {
        public int CommandcenterId { get; set; }
        public string Icon { get; set; }
        public int Id { get; set; }
        public string Text { get; set; }
    }
}
