/*
 * Three friend states numbered 0 to 2, with Offline as the default.
 */
namespace com.SIMDispatcher.Shared.Models
{
    public enum FriendState
    {
        Offline = 0,
        Online = 1,
        Game = 2
    }
}
