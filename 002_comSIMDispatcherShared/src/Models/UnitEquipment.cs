namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Contains equipment a unit can carry.
/// </summary>
public enum UnitEquipment
{
    /// <summary>
    /// Lighting
    /// </summary>
    Lighting,

    /// <summary>
    /// Boat
    /// </summary>
    Boat,

    /// <summary>
    /// Ventilator
    /// </summary>
    Ventilator,

    /// <summary>
    /// Ice rescue
    /// </summary>
    IceRescue,

    /// <summary>
    /// Water pump
    /// </summary>
    Waterpump,

    /// <summary>
    /// Gas warning
    /// </summary>
    GasWarning,

    /// <summary>
    /// Aerial ladder truck
    /// </summary>
    AerialLadderTruck,

    /// <summary>
    /// Small fast extinguishing
    /// </summary>
    SmallFastExtinguishing,

    /// <summary>
    /// Chainsaw
    /// </summary>
    Chainsaw,

    /// <summary>
    /// Oil damage
    /// </summary>
    OilDamage,

    /// <summary>
    /// Foam extinguishing
    /// </summary>
    FoamExtinguishing,

    /// <summary>
    /// Railroad kit
    /// </summary>
    RailroadKit,

    /// <summary>
    /// Basket stretcher
    /// </summary>
    BasketStretcher,

    /// <summary>
    /// Cutter and spreader
    /// </summary>
    CutterSpreader,

    /// <summary>
    /// Jump cushion
    /// </summary>
    JumpCushion,

    /// <summary>
    /// Door opening kit
    /// </summary>
    DoorOpeningKit,

    /// <summary>
    /// Water damage
    /// </summary>
    WaterDamage,

    /// <summary>
    /// Small water tank
    /// </summary>
    WatertankSmall,

    /// <summary>
    /// Medium water tank
    /// </summary>
    WatertankMedium,

    /// <summary>
    /// Commander
    /// </summary>
    Commander,

    /// <summary>
    /// Command
    /// </summary>
    Command,

    /// <summary>
    /// Engine
    /// </summary>
    Engine,

    /// <summary>
    /// Tanker
    /// </summary>
    Tanker,

    /// <summary>
    /// Ladder
    /// </summary>
    Ladder,

    /// <summary>
    /// Custom equipment
    /// </summary>
    Custom1 = 25,
    /// <summary>
    /// Custom2 to Custom20 follow Custom1 implicitly, taking values 26 to 44.
    /// </summary>
    Custom2,
    Custom3,
    Custom4,
    Custom5,
    Custom6,
    Custom7,
    Custom8,
    Custom9,
    Custom10,
    Custom11,
    Custom12,
    Custom13,
    Custom14,
    Custom15,
    Custom16,
    Custom17,
    Custom18,
    Custom19,
    /// <summary>
    /// Custom20 is the highest value, 44; a member added after it continues at 45 without
    /// disturbing existing values.
    /// </summary>
    Custom20
}
