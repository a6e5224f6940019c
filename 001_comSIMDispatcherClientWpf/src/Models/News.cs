namespace com.SIMDispatcher.Client.Wpf.Models;

/// <summary>
/// News from GARVAZA
/// </summary>
public class News
{
    /// <summary>
    /// Title
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// Text
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// Date
    /// </summary>
    public DateTimeOffset Date { get; set; }

    /// <summary>
    /// Image URL
    /// </summary>
    public string ImageUrl { get; set; }

    /// <summary>
    /// Link
    /// </summary>
    public string Link { get; set; }
}
