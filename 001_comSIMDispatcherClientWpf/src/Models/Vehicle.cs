using com.SIMDispatcher.Shared.Models;
using ReactiveUI.Fody.Helpers;
using ReactiveUI;

namespace com.SIMDispatcher.Client.Wpf.Models;

/// <summary>
/// Vehicle ("Ressource" or similiar)
/// </summary>
public class Vehicle : ReactiveObject
{
    /// <summary>
    /// Dispatch Counter
    /// </summary>
    [Reactive]
    public int DispatchCounter { get; set; }

    /// <summary>
    /// Currently in suggestion?
    /// </summary>
    [Reactive]
    public bool InSuggestion { get; set; }

    /// <summary>
    /// DateTime of last Dispatch
    /// </summary>
    [Reactive]
    public DateTime? LastDispatchOn { get; set; }

    /// <summary>
    /// NoticeToMove
    /// </summary>
    [Reactive]
    public bool NoticeToMove { get; set; }

    /// <summary>
    /// Current position
    /// </summary>
    [Reactive]
    public double[] Position { get; set; }

    /// <summary>
    /// NoticeToSpeak
    /// </summary>
    [Reactive]
    public bool NoticeToSpeak { get; set; }

    /// <summary>
    /// SpeakRequest
    /// </summary>
    [Reactive]
    public bool SpeakRequest { get; set; }

    /// <summary>
    /// Current status
    /// </summary>
    [Reactive]
    public UnitStatus Status { get; set; }

    /// <summary>
    /// Unit
    /// </summary>
    [Reactive]
    public Unit Unit { get; set; }

    /// <summary>
    /// Current home POI
    /// </summary>
    [Reactive]
    public Poi UnitHomePoi { get; set; }

    public override string ToString()
    {
        // Shows the numeric status code, not the enum name, e.g. a unit whose status value is 3
        // prints "<unit> [3]".
        return $"{Unit} [{(int)Status}]";
    }
}
