/*
 * Patient data held on an operation, reactive so that views follow edits: optional name, age,
 * gender, destination, ready-for-pickup time and note. ToString gives "Lastname, Firstname (Age)"
 * and prints null parts as empty.
 */
using System.Text.Json.Serialization;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models;

public class Patient : ReactiveObject
{
    [Reactive] public int? Age { get; set; }

    [Reactive] public string? Lastname { get; set; }

    [Reactive] public string? Firstname { get; set; }

    [Reactive] public Gender Gender { get; set; }

    [Reactive] public Location? Destination { get; set; }

    [Reactive] public DateTime? ReadyPickupOn { get; set; }

    [Reactive] public string? Note { get; set; }

    public override string ToString()
    {
        return $"{Lastname}, {Firstname} ({Age})";
    }
}
