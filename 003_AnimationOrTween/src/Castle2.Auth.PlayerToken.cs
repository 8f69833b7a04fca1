using System.Collections;

/// <summary>
/// Login token: "k" is the key and "ref" the referral number. ToJsonObject writes nothing, so the
/// token cannot be sent back through this class.
/// </summary>
public class PlayerToken : JsonInterface {
    public string key;

    /// <summary>
    /// Initializes a new instance of the <see cref="PlayerToken"/> class.
    /// </summary>
    public PlayerToken() {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PlayerToken"/> class.
    /// </summary>
    /// <param name="data">Data.</param>
    public PlayerToken( Hashtable data )
        : base( data ) {
    }

    public int referral;

    public override void FromJson( Hashtable json ) {
        if ( json.Contains( "k" ) ) {
            this.key = ( string ) json["k"];
        }

        if (json.Contains("ref")) {
            // The referral stays zero when "ref" is absent.
            this.referral = (int)json["ref"];
        }

    }

    /// <summary>
    /// To the json object.
    /// </summary>
    /// <param name="json">Json.</param>
    public override void ToJsonObject( Hashtable json ) {
    }
}
