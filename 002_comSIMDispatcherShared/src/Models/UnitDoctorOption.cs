using System.ComponentModel.DataAnnotations;

namespace com.SIMDispatcher.Shared.Models;


/// <summary>
/// Contains unit doctor options.
/// </summary>
public enum UnitDoctorOption
{
    /// <summary>
    /// No doctor
    /// </summary>
    NoDoctor,

    /// <summary>
    /// Permanently attached doctor (emergency physician etc)
    /// </summary>
    HasDoctor,

    /// <summary>
    /// Doctor is picked up at a point of interest.
    /// </summary>
    PickUpAtPoi
}
