namespace com.SIMDispatcher.Shared.Models
{

  /// <summary>
  /// The dialog(s) in case you press on call.
  /// </summary>
  public class CallDialog
  {
    /// <summary>
    /// A contructor to set default values.
    /// </summary>
    public CallDialog()
    {
    }

    /// <summary>
    /// A constructor to set the values.
    /// </summary>
    /// <param name="buttonText"></param>
    /// <param name="question"></param>
    /// <param name="answer"></param>
    /// <param name="action"></param>
    public CallDialog(string buttonText, string question, string answer, CallDialogAction action = CallDialogAction.None)
    {
      // Action defaults to None, so a dialog built without an action leaves the call connected;
      // only an explicit hangup action ends it.
      this.ButtonText = buttonText;
      this.Question = question;
      this.Answer = answer;
      this.Action = action;
    }

    /// <summary>
    /// The text to display in the button on the phone.
    /// </summary>
    public string? ButtonText { get; set; }
    /// <summary>
    /// The question of the emergency center.
    /// </summary>
    public string? Question { get; set; }
    /// <summary>
    /// The answer of the user.
    /// </summary>
    public string? Answer { get; set; }
    /// <summary>
    /// The action of the user.
    /// If hangup then the call will be disconnected.
    /// </summary>
    public CallDialogAction Action { get; set; }
  }
}
