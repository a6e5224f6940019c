/*
 * Models a dispatch operation: caller, location, six keyword slots, patients, tasks, messages,
 * assigned resources, state and timestamps. Inheriting ReactiveObject lets bound views observe the
 * [Reactive] properties, including replacement of whole collections, while the
 * ObservableCollections report their own item additions and removals.
 */
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models;

public class Operation : ReactiveObject
{
    /// <summary>
    /// Only [Reactive] properties raise change notifications. Id, Number, CreatedOn, Messages and
    /// Ressources do not when reassigned.
    /// </summary>
    [Reactive] public string? AgentNameDispatched { get; set; }

    [Reactive] public string? AgentNameOpened { get; set; }

    [Reactive] public string? CallerName { get; set; }

    [Reactive] public string? CallerNumber { get; set; }

    public DateTime CreatedOn { get; set; }

    [Reactive] public int? DetectedMissionId { get; set; }

    [Reactive] public DateTime? DispatchedOn { get; set; }

    public int Id { get; set; }

    [Reactive] public Keyword? Keyword1 { get; set; } = null;

    [Reactive] public Keyword? Keyword2 { get; set; } = null;

    [Reactive] public Keyword? Keyword3 { get; set; } = null;

    [Reactive] public Keyword? Keyword4 { get; set; } = null;

    [Reactive] public Keyword? Keyword5 { get; set; } = null;

    [Reactive] public Keyword? Keyword6 { get; set; } = null;

    /// <summary>
    /// Builds a new six-element array on every read, keeping slot order and any null gaps; it is
    /// not serialized, so JSON carries only the individual Keyword properties.
    /// </summary>
    [JsonIgnore]
    public Keyword?[] Keywords => new[] { Keyword1, Keyword2, Keyword3, Keyword4, Keyword5, Keyword6 };

    [Reactive] public Location Location { get; set; }

    public ObservableCollection<OperationMessage> Messages { get; set; }

    public string Number { get; set; }

    [Reactive] public ObservableCollection<Patient> Patients { get; set; }


    [Reactive] public DateTime? PickupOn { get; set; }

    public ObservableCollection<OperationRessource> Ressources { get; set; }

    [Reactive] public OperationState State { get; set; }

    [Reactive] public ObservableCollection<OperationTask> Tasks { get; set; }

    [Reactive] public string Text { get; set; }

    [Reactive] public bool Urgent { get; set; }

    public override string ToString()
    {
        // Shows only the first keyword; null values print as empty text.
        return $"#{Number} - {Keyword1} - {Location} - {Text}";
    }
}
