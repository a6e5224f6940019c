/*
 * Records one notification with a category, creation time and optional text, linked to an
 * operation, unit, unit status and user; ToString prints time, category and text.
 */
using ReactiveUI;

namespace com.SIMDispatcher.Shared.Models
{
    public class Notification : ReactiveObject
    {
        public NotificationCateory Category { get; set; }
        public DateTime CreatedOn { get; set; }
        public int OperationId { get; set; }
        public string? Text { get; set; }
        public int UnitId { get; set; }
        public int UnitStatus { get; set; }
        public int UserId { get; set; }

        public override string ToString()
        {
            return
                $"{CreatedOn:T}: [{Category}] {Text}";
        }
    }

  
}
