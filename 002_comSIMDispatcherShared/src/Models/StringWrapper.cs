/*
 * Wraps a single string in a ReactiveObject so that edits to Value raise change notifications. The
 * parameterless constructor leaves Value null.
 */
using ReactiveUI.Fody.Helpers;
using ReactiveUI;

namespace com.SIMDispatcher.Shared.Models;

public class StringWrapper : ReactiveObject
{
    [Reactive] public string Value { get; set; }

    public StringWrapper()
    {
    }

    public StringWrapper(string value)
    {
        Value = value;
    }
}
