using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models;

/// <summary>
/// Represents a message of the day
/// </summary>
public class Motd : ReactiveObject
{
    /// <summary>
    /// Both parts are optional; neither is required for the message to exist.
    /// </summary>
    private string? _text;
    private string? _title;

    /// <summary>
    ///     Text of the motd.
    /// </summary>
    [Reactive] public string? Text { get => _text; set => this.RaiseAndSetIfChanged(ref _text, value); }

    /// <summary>
    ///     Title of the motd.
    /// </summary>
    [Reactive] public string? Title { get => _title; set => this.RaiseAndSetIfChanged(ref _title, value); }

    public override string ToString()
    {
        // A null part concatenates as empty, so with no title the result starts with the
        // separator, for example " - Text".
        return Title + " - " + Text;
    }
}
