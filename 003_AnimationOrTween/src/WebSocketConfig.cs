/// <summary>
/// Config file for websocket server
/// </summary>
public static class WebSocketConfig
{
    /// <summary>
    /// The URL uses port 443, unlike SSLPort and DefaultPort. Its host must be kept in step with
    /// socketHost.
    /// </summary>
    public static readonly string socketURL  = "wss://xmpp.chatserver.example:443/ws";
    public static readonly string socketHost = "xmpp.chatserver.example";
    public static readonly bool SSLEnabled = true;
    public static readonly int SSLPort = 843;
    public static readonly int DefaultPort = 5288;
}
