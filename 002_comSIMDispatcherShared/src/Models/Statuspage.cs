/*
 * Defines a status page listing units, as a ReactiveObject whose [Reactive] properties raise
 * change notifications. The System.ComponentModel Category and DisplayName attributes group Name,
 * Description and DisplayOption under "Allgemein" for property editors that read them.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using ReactiveUI.Fody.Helpers;
using ReactiveUI;

namespace com.SIMDispatcher.Shared.Models;

public class Statuspage : ReactiveObject
{
    [Reactive] public int Id { get; set; }

    [Reactive] public int CommandcenterId { get; set; }

    [Category("Allgemein")]
    [DisplayName("Name")]
    [Reactive]
    public string Name { get; set; }

    [Category("Allgemein")]
    [DisplayName("Beschreibung")]
    [Reactive]
    public string? Description { get; set; }

    /// <summary>
    /// Replacing the collection raises a change notification, while adding or removing items raises
    /// only the collection's own events.
    /// </summary>
    [Reactive] public ObservableCollection<StatuspageUnit> Units { get; set; }

    [Category("Allgemein")]
    [DisplayName("Darstellung")]
    [Reactive]
    public StatuspageDisplayOption DisplayOption { get; set; }

    [Reactive] public int SortNumber { get; set; }

    public override string ToString()
    {
        return Name;
    }
}
