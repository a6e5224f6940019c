namespace com.SIMDispatcher.Shared.Models;

/// <summary>
/// Values of <see cref="Workplace.Status"/>, which is an int: the do-not-disturb toggle switches a
/// workplace between 1 and 2 (busy).
/// </summary>
public static class WorkplaceStatus
{
    public const int Busy = 2;
}
