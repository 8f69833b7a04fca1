/*
 * Holds seven integer timer values, each mapped to a short key in a Hashtable. FromJson copies
 * only the keys that are present, and ToJsonObject writes all seven. The (int) casts expect boxed
 * ints.
 */
using System.Collections;

public class BlitzTimers : JsonInterface {
    public int start;
    public int current;
    public int round;
    public int turn;
    public int next;
    public int game;
    public int time;

    /// <summary>
    /// Initializes a new instance of the <see cref="BlitzTimers"/> class.
    /// </summary>
    public BlitzTimers() {
    }

    public BlitzTimers( Hashtable data ) : base( data ) {
    }

    /// <summary>
    /// Froms the json.
    /// </summary>
    /// <param name="json">Json.</param>
    public override void FromJson( Hashtable json ) {
        // Each key is optional. A missing key keeps the field's current value, so a partial table
        // updates only the timers it names.
        if ( json.Contains( "s" ) ) {
            this.start = (int) json["s"];
        }

        if ( json.Contains( "c" ) ) {
            this.current = (int) json["c"];
        }

        if ( json.Contains( "r" ) ) {
            this.round = (int) json["r"];
        }

        if ( json.Contains( "t" ) ) {
            this.turn = (int) json["t"];
        }

        if ( json.Contains( "n" ) ) {
            this.next = (int) json["n"];
        }

        if ( json.Contains( "gm" ) ) {
            this.game = (int) json["gm"];
        }

        if ( json.Contains( "tm" ) ) {
            this.time = (int) json["tm"];
        }
    }

    /// <summary>
    /// To the json object.
    /// </summary>
    /// <param name="json">Json.</param>
    public override void ToJsonObject( Hashtable json ) {
        // Every field is written, zeros included, so FromJson can restore all seven values from
        // this output.
        json["s"] = this.start;
        json["c"] = this.current;
        json["r"] = this.round;
        json["t"] = this.turn;
        json["n"] = this.next;
        json["gm"] = this.game;
        json["tm"] = this.time;
    }
}
