/*
 * Two values: Male is 0 and so the default, and Female is 1.
 */
namespace com.SIMDispatcher.Shared.Models
{
    public enum Gender
    {
        Male = 0,
        Female = 1
    }
}
