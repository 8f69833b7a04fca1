/*
 * Maps a blitz move reply: after the base mapping it reads the numbers g, ct and mn and maps the
 * nested "mv" table to one GameActionData.
 */
using UnityEngine;
using System.Collections;

public class MoveBlitzResponce : CommonResponse {

	public int g;

	public int ct;

	public int mn;

	public GameActionData mv;

	public MoveBlitzResponce ()
	{
    }

	public MoveBlitzResponce (Hashtable ht) : base (ht)
	{
	}

	public override void FromJson (Hashtable json)
	{
		base.FromJson (json);

        if (json.Contains("g"))
        	g = (int) json ["g"];

        if (json.Contains("ct"))
        	ct = (int) json ["ct"];

        if (json.Contains("mn"))
        	mn = (int) json ["mn"];

        if (json.Contains("mv"))
        	mv = ((Hashtable)json ["mv"]).toObject<GameActionData>();
	}
}
