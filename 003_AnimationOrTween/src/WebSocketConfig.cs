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

    /// <summary>
    /// The push channel is used; its server comes from the "ws" reply, or from the values below when
    /// that reply is not OK.
    /// </summary>
    public static bool online = true;
    public static bool USE_WEBSOCKETS = true;
    public static readonly string server_name = socketHost;
    public static readonly string server_ip = socketHost;
    public static readonly int port = DefaultPort;
    public static readonly int secure_port = SSLPort;
}
