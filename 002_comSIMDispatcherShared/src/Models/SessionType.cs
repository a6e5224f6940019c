namespace com.SIMDispatcher.Shared.Models;

/// <summary>
/// Kind of session a <see cref="Credentials"/> logon asks for. Nothing in the code names a member yet.
/// </summary>
public enum SessionType
{
}
