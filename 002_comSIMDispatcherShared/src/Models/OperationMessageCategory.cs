/*
 * Six message categories numbered 0 to 5, with System as 0 and the default.
 */
namespace com.SIMDispatcher.Shared.Models
{
    public enum OperationMessageCategory
    {
        System = 0,
        Interface = 1,
        Dispatch = 2,
        Text = 3,
        Plugin = 4,
        Status = 5
    }
}
