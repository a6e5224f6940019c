namespace com.SIMDispatcher.Client.Wpf.Models;

/// <summary>
/// Textbubble
/// </summary>
public class Textbubble
{
    /// <summary>
    /// Text
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// Subtext
    /// </summary>
    public string Subtext { get; set; }

    /// <summary>
    /// WPF Trigger
    /// </summary>
    public bool FromMe { get; set; }
}
