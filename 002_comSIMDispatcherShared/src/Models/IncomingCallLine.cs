/*
 * Four call lines numbered 0 to 3, with Emergency as 0 and the default.
 */
namespace com.SIMDispatcher.Shared.Models
{
    public enum IncomingCallLine
    {
        Emergency = 0,
        Ambulance = 1,
        Regular = 2,
        ExternalCC = 3
    }
}
