using ReactiveUI.Fody.Helpers;
using ReactiveUI;

using com.SIMDispatcher.Shared.Extensions;

using RestSharp;

using Serilog;

namespace com.SIMDispatcher.Shared.Models
{
  /// <summary>
  ///   An admin of a commandcenter.
  /// </summary>
  public class CommandcenterAdmin : ReactiveObject
  {
    #region Reactive properties
    /// <summary>
    /// The unique identifier of this admin.
    /// </summary>
    [Reactive]
    public int Id { get; set; }
    /// <summary>
    /// The unique identifier of this commandcenter.
    /// </summary>
    [Reactive]
    public int CommandcenterId { get; set; }
    /// <summary>
    /// The unique identifier of this user.
    /// </summary>
    [Reactive]
    public int UserId { get; set; }
    /// <summary>
    /// The username of this user.
    /// </summary>
    [Reactive]
    public string? Username { get; set; }
    /// <summary>
    /// The createdon date of this admin.
    /// </summary>
    [Reactive]
    public DateTime CreatedOn { get; set; }
    #endregion
  }
}
