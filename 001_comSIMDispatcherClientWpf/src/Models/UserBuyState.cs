/*
 * Lists three purchase states: expired trial, active trial, retail.
 */
namespace com.SIMDispatcher.Client.Wpf.Models
{
    public enum UserBuyState
    {
        TrialExpired,
        TrialActive,
        Retail
    }
}
