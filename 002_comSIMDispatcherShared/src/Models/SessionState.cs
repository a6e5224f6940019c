/*
 * Requested is 0 and the loading states take 1 to 8, while Ready and Failed stay fixed at 100 and
 * 200.
 */
namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Defines session states
/// </summary>
public enum SessionState
{
    Requested,

    LoadingCommandcenter,

    LoadingDispatchOrders,

    LoadingKeywords,

    LoadingMissionloads,

    LoadingPois,

    LoadingRadiogroups,

    LoadingStatuspages,
    
    LoadingUnits,

    Ready = 100,

    Failed = 200
}
