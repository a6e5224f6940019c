namespace com.SIMDispatcher.Client.Wpf.Models;

/// <summary>
/// Update in Commandcenter
/// </summary>
public class CommandcenterUpdateError
{
    /// <summary>
    /// Object type
    /// </summary>
    public string Type { get; set; }

    /// <summary>
    /// Name
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Text
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="type"></param>
    /// <param name="name"></param>
    /// <param name="text"></param>
    public CommandcenterUpdateError(string type, string name, string text)
    {
        Type = type;
        Name = name;
        Text = text;
    }

    public override string ToString()
    {
        // Example: type "Unit", name "RTW 1", text "missing" gives "[Unit] RTW 1: missing".
        return $"[{Type}] {Name}: {Text}";
    }
}
