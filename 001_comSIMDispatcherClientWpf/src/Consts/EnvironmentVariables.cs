namespace com.SIMDispatcher.Client.Wpf.Consts
{
  /// <summary>
  /// Holds the names of the environment variables read by the application.
  /// </summary>
  /// <remarks>The <c>ENVIRONMENT</c> variable selects the deployment environment at runtime, which determines
  /// the server and encryption settings used by the application.</remarks>
  internal class EnvironmentVariables
  {
    /// <summary>
    /// nameof makes the variable name "ENVIRONMENT", so renaming the constant also renames the
    /// variable that is read.
    /// </summary>
    internal const string ENVIRONMENT = nameof(ENVIRONMENT);
  }
}
