/*
 * Plain workplace identity with no change notification.
 */
namespace com.SIMDispatcher.Shared.Models
{
    public class IntercomWriting
    {
        public int WorkplaceNumber { get; set; }
        public string WorkplaceUsername { get; set; }
        public string WorkplaceUserShortname { get; set; }

        public override string ToString()
        {
            return $"{this.WorkplaceUsername} (@{this.WorkplaceNumber})";
        }
    }
}
