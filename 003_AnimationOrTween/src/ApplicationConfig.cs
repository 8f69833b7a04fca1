/// <summary>
/// Static, globally shared defaults for the language code and the market.
/// </summary>
public static class ApplicationConfig
{
    public static string language = "en";
    public static Market market = Market.GooglePlay;
}
