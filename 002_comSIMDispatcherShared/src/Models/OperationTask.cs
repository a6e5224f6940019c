/*
 * A reactive checklist item for an operation, optionally required, with DoneOn null while it is
 * not done.
 */
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models;

public class OperationTask : ReactiveObject
{
    [Reactive] public bool IsRequired { get; set; }

    [Reactive] public string Text { get; set; }

    [Reactive] public DateTime? DoneOn { get; set; } = null;
}
