/*
 * Gamekey kinds numbered 0 to 2; NotValid is 0 and hence the default value.
 */
namespace com.SIMDispatcher.Shared.Models
{
    public enum GamekeyType
    {
        NotValid = 0,
        RetailDE = 1,
        UserRename = 2,
    }
}
