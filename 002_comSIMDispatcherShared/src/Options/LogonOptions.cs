namespace com.SIMDispatcher.Shared.Options;

public class LogonOptions
{
    public string ServerAdress { get; set; }
    public int ServerPort { get; set; }
    public bool ServerSsl { get; set; }
    /// <summary>
    /// The constructor builds the API URL with a fixed "/api" and never reads this value.
    /// </summary>
    public string ServerApiPath { get; set; } = "/api";
    public string Language { get; set; }
    /// <summary>
    /// Appended to the server URI; "/user" and "/broadcast" are then added to it for the two hubs.
    /// </summary>
    public string ServerHubPath { get; set; }
    /// <summary>
    /// API address of the realm server the admin area geocodes with.
    /// </summary>
    public string GeocodingApiUri { get; set; }
    /// <summary>
    /// Address of the update file (UpdateVersionInformation) the launcher checks at start.
    /// </summary>
    public string UpdateVersionInformationUri { get; set; }
}
