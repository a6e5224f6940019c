/*
 * Stores one window's position, size, integer state and version for a workplace number, as plain
 * properties without change notifications.
 */
namespace com.SIMDispatcher.Shared.Models
{
    public class UserSettingsWindowLayout
    {
        public int WorkplaceNumber { get; set; }
        public string Window { get; set; }
        public double Top { get; set; }
        public double Left { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public int State { get; set; }
        public int Version { get; set; }
    }
}
