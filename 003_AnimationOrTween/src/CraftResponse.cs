using System.Collections;

/*
 * Representation of Castle2 remote craft response.
 */
public class CraftResponse : CommonResponse {
    /// <summary>
    /// Opponent key
    /// </summary>
    public string key;

    /// <summary>
    /// Crafted card profiles
    /// </summary>
    public CardProfile[] cardProfiles;

    /// <summary>
    /// Base fields are read first, so a "dn" entry in a craft response is also handled.
    /// </summary>
    public override void FromJson( Hashtable json ) {
        base.FromJson( json );

        // Opponent key
        if ( json.Contains( "k" ) ) {
            this.key = ( string ) json["k"];
        }

        // Crafted card profiles
        if ( json.Contains( "sm" ) ) {
            // cardProfiles stays null when "sm" is absent.
            this.cardProfiles = MiniJsonExtensions.toArray<CardProfile>( ( ArrayList )json["sm"] );
        }
    }
}
