/*
 * Scales Amount by percentage / 100. Convert.ToInt32 rounds halves to even, so 25 at 50 percent
 * gives 12.5 and then 12.
 */
using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Shared.Extensions
{
    public static class MissionloadExtensions
    {
        public static int ReducedAmount(this Missionload missionload, double percentage)
        {
            return Convert.ToInt32(missionload.Amount * percentage / 100);
        }
    }
}
