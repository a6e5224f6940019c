/*
 * Four mission states numbered 0 to 3; Draft is 0 and thus the default.
 */
using System.Text.Json;
using com.SIMDispatcher.Shared.Localization;

namespace com.SIMDispatcher.Shared.Models
{
    public enum MissionState
    {
        Draft = 0,
        Internal = 1,
        InReview = 2,
        Public = 3,
    }
}
