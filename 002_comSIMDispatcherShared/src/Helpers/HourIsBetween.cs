/*
 * Tests whether an hour lies in a window from min inclusive to max exclusive. When max is below
 * min the window wraps past midnight, and 0 to 0 means no limit.
 */
namespace com.SIMDispatcher.Shared.Helpers
{
    public static class HourIsBetween
    {
        /// <summary>
        /// A null bound counts as 0, so two nulls accept every hour.
        /// </summary>
        public static bool MinMax(int hour, int? min, int? max)
        {
            return MinMax(hour, min ?? 0, max ?? 0);
        }

        public static bool MinMax(int hour, int min, int max)
        {
            if(min == 0 && max == 0)
            {
                return true;
            }

            if (min < max && hour >= min && hour < max)
            {
                return true;
            }

            // Example: min 22, max 6. Hour 23 passes through min <= hour, hour 3 passes through
            // hour < max, and hour 10 fails. Equal nonzero bounds always fail.
            if (max < min)
            {
                if (hour < max && hour < min)
                {
                    return true;
                }

                if (max < min && min <= hour)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
