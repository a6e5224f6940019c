/*
 * Six operation states numbered 0 to 5. Each carries a DisplayAttribute whose Description names a
 * property on OperationStateLocalization, and GetDescription reads that property's text at run
 * time. Created is 0 and so the default.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using com.SIMDispatcher.Shared.Localization;

namespace com.SIMDispatcher.Shared.Models
{
    public enum OperationState
    {
        /// <summary>
        /// The numbers are explicit and contiguous, so a cast of 6 or more, or below 0, names no
        /// state and carries no Display text.
        /// </summary>
        [Display(Description = nameof(OperationStateLocalization.Created), ResourceType = typeof(OperationStateLocalization))] Created = 0,
        [Display(Description = nameof(OperationStateLocalization.Planned), ResourceType = typeof(OperationStateLocalization))] Planned = 1,
        [Display(Description = nameof(OperationStateLocalization.DispoRequired), ResourceType = typeof(OperationStateLocalization))] DispoRequired = 2,
        [Display(Description = nameof(OperationStateLocalization.Dispatched), ResourceType = typeof(OperationStateLocalization))] Dispatched = 3,
        [Display(Description = nameof(OperationStateLocalization.AllOut), ResourceType = typeof(OperationStateLocalization))] AllOut = 4,
        [Display(Description = nameof(OperationStateLocalization.Closed), ResourceType = typeof(OperationStateLocalization))] Closed = 5,
    }
}
