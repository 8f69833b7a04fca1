/*
 * Static helpers, mostly extension methods: random values and a session-fixed XOR mask for ints,
 * range and percent conversions, angle snapping, Unix time conversion, showing or hiding health
 * bars and particle renderers, reading and writing files under the data folder, and query-string
 * lookup. The only shared state is the lazily rolled random offset used by the two mask methods;
 * everything else works only on its arguments.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;

static public class Utils
{
	/// <summary>
	/// Rolled on first read and cached; the int overload of Random.Range excludes its max, so the
	/// value lies in 1..int.MaxValue-1 and is never 0, which keeps it from being rolled again while
	/// the static class lives.
	/// </summary>
	private static int _staticRandomOffset { get
		{
			if (s_staticRandomOffset == 0)
			{
				s_staticRandomOffset = UnityEngine.Random.Range(1, int.MaxValue);
			}
			return s_staticRandomOffset;
		}	
	}
	static int s_staticRandomOffset = 0;

	/// <summary>A value between value and max (both included), e.g. 80 and 100 gives 80..100.</summary>
	static public int ApplyNoise(int value, int max)
	{
		// The 1 is added because the int overload of Random.Range excludes its upper bound.
		return UnityEngine.Random.Range(value, max + 1);
	}

	static public void DelayedRepeatingInvoke(this MonoBehaviour controller, string methodName, int frameDelay, float repeatRate)
	{
		controller.StartCoroutine(DelayedRepeatingInvokeCoroutine(controller, methodName, frameDelay, repeatRate));
	}
	
	static private IEnumerator DelayedRepeatingInvokeCoroutine(this MonoBehaviour controller, string methodName, int frameDelay, float repeatRate)
	{
		// Counts rendered frames, not coroutine steps; with a frameDelay of 0 or less,
		// InvokeRepeating is called at once, before StartCoroutine returns, and the method then
		// repeats every repeatRate seconds.
		var frame = Time.renderedFrameCount;
		while (Time.renderedFrameCount - frame < frameDelay) yield return null;
		controller.InvokeRepeating(methodName, 0, repeatRate);
	}
	
	static public void logToConsole( this byte[] testString )
	{
		Encoding encoding = new UTF8Encoding();
		
		DebugUtils.Log( encoding.GetString( testString ) );
	}

	static public int randomRange( int a, int b )
	{
		return UnityEngine.Random.Range( a, b );
	}

	static public bool isInRange( this int a, int b, int c )
	{
		return ( a >= b && a <= c );
	}

	static public bool InRange( this int a, int b, int c )
	{
		return a.isInRange( b, c );
	}

	static public bool IsValueBetween( this int a, int b, int c )
	{
		return a.isInRange( b, c );
	}

	static public bool inBounds( this int a, int b, int c )
	{
		return a.isInRange( b, c );
	}

	/// <summary>
	/// An angle in degrees brought into 0..359, e.g. -60 gives 300 and 420 gives 60.
	/// </summary>
	static public int GetAnglePositive( int angle )
	{
		angle %= 360;
		return angle < 0 ? angle + 360 : angle;
	}

	/// <summary>Shows the unit's health bar, if it has one.</summary>
	static public void TryShowHealthBar( BaseUnit unit )
	{
		// includeInactive is true so that bars which are currently hidden are found too.
		foreach (HUDHealthbar bar in unit.GetComponentsInChildren<HUDHealthbar>(true))
			bar.gameObject.SetActive(true);
	}

	static public void TryHideHealthBar( BaseUnit unit )
	{
		foreach (HUDHealthbar bar in unit.GetComponentsInChildren<HUDHealthbar>(true))
			bar.gameObject.SetActive(false);
	}

	static public float getIntAsPercentFloat( this int a )
	{
		// Reads the number as a percent change from 100%: 20 gives 1.2, -50 gives 0.5, and
		// anything below -100 is clamped to 0.
		return Mathf.Max(0f, 1f +a / 100f );
	}
	
	static public float getIntAsPercentFloat( this float a )
	{
		return Mathf.Max(0f, 1f + a / 100f);
	}

	static public int getFloatAsPercentInt(this float a )
	{
		// Undoes the percent conversion for values that were not clamped: 1.5 gives 50 and 0.75
		// gives -25; the cast truncates toward zero.
		return (int)( (a - 1f) * 100f );
	}

	static public bool isFlagSet( this GridTriggerEvent triggerEvents , GridTriggerEvent checkFor )
	{
		//makes bitmasks more readable
		return ( triggerEvents & checkFor) != 0;
	}

	static public int toVerticalGridRotation( this int rot )
	{
		// Snaps the angle's size to a multiple of 60 and then puts the sign back, with sizes past
		// 180 written as negatives: 100 gives 120, 300 gives -60, and -300 gives 60. Mathf.Sign(0)
		// is 1, and 0 matches no branch, so it stays 0.
		int sign = (int) Mathf.Sign(rot);
		rot = Mathf.Abs( rot );
		
		if( rot > 0 && rot < 30 || rot >= 330 )
		{
			rot = 0;
		}
		else if( rot >= 30 && rot < 90 )
		{
			rot = 60;
		}
		else if( rot >= 90 && rot < 150 )
		{
			rot = 120;
		}
		else if( rot >= 150 && rot < 210 )
		{
			rot = 180;
		}
		else if( rot >= 210 && rot <= 270 )
		{
			rot = -120;
		}
		else if( rot >= 270 && rot < 330 )
		{
			rot = -60;
		}
		
		return sign*rot;
	}
	
	/// <summary>
	/// Returns -1 if the int is negative. Returns 1 otherwise, including for 0.
	/// </summary>
	static public int getSign( this int a )
	{
		return (int) Mathf.Sign(a);
	}
	
	/// <summary>
	/// Converts a vector3 into a vector2. The resulting vector2 is populated using the Vector3 x and Z values.
	/// </summary>
	static public Vector2 to2D( this Vector3 source )
	{
		return new Vector2( source.x, source.z );
	}
	
	/// <summary>
	/// Takes a unix timestamp and convert the int into a DateTime.
	/// </summary>
	/// <summary>Unix seconds as a UTC DateTime.</summary>
	static public DateTime ConvertSecondsToDateTime(int seconds)
	{
		return new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(seconds);
	}

	static public DateTime UtcTimestampToLocalTime(int seconds)
	{
		return seconds.toDateTime();
	}

	static public DateTime toDateTime(this int timeStamp)
    {
        // The same instant as ConvertSecondsToDateTime, shifted into the machine's local time
        // zone.
        return new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(timeStamp).ToLocalTime();
    }

	static public void disableEffects( this GameObject obj )
	{
		// Only the renderers are switched off, so the systems keep simulating while hidden;
		// children on inactive objects are not visited.
		foreach( ParticleSystem p in obj.GetComponentsInChildren<ParticleSystem>( ) )
		{
			if( p.renderer != null )
			{
				p.renderer.enabled = false;
			}
		}
	}
	
	static public void enableEffects( this GameObject obj )
	{
		foreach( ParticleSystem p in obj.GetComponentsInChildren<ParticleSystem>( ) )
		{
			if( p.renderer != null )
			{
				p.renderer.enabled = true;
			}
		}
	}
	
	static public void disableEffects( this MonoBehaviour obj )
	{
		obj.gameObject.disableEffects( );
	}
	
	static public void enableEffects( this MonoBehaviour obj )
	{
		obj.gameObject.enableEffects( );
	}

	static public void LoadImage( this Texture2D texture, string imgName )
	{
		// Load a PNG or JPG file from disk to a Texture2D
		FileStream fileStream = new FileStream( Application.dataPath + "/" + imgName , FileMode.Open, FileAccess.Read );
		BinaryReader bin = new BinaryReader(fileStream);
		byte[] values = bin.ReadBytes((int)bin.BaseStream.Length);
		
		bin.Close();
		fileStream.Close();
		
		texture.LoadImage(values);
	}
	
	static public void WriteFile( this WWW www, string imgName )
	{
		// FileMode.Create overwrites any existing file of that name.
		FileStream fileStream = new FileStream( Application.dataPath + "/" + imgName , FileMode.Create, FileAccess.Write );
		BinaryWriter writer = new BinaryWriter(fileStream);
		writer.Write(www.bytes);
		
		writer.Close();
		fileStream.Close();
	}

	static public string ToLCString( this int source )
	{
		return source.ToString() + "L";
	}

	static public string ToLCString( this float source )
	{
		return source.ToString() + "L";
	}
	
	static public string ToLCString( this double source )
	{
		return source.ToString() + "L";
	}

	
	static public string GetQuerystring( this string URL, string key, string def)
	{
		if( String.IsNullOrEmpty(URL) )
			return def;
		
		// The Uri constructor throws on a string that is not an absolute URI.
		System.Uri uri = new Uri(URL);
		String queryString = uri.Query;
		queryString = queryString.TrimStart ('?');	
		// The first parameter whose name matches wins; a bare "?b" with key "b" returns def, and
		// values are not URL-decoded.
		String[] parameters = queryString.Split ('&');
		for( var i = 0; i < parameters.Length; i++)
		{
			if(parameters[i].Split('=')[0] == key)
			{
				return parameters[i].Split('=').Length > 1 ? parameters[i].Split('=')[1] : def;
			}
		}
		
		return def;
	}


	static public int GetStaticRandomMod( this int val )
	{
		// Both methods XOR with the same offset, so one undoes the other: with an offset of 6, 5
		// becomes 3, and 3 becomes 5 again.
		return val ^ _staticRandomOffset;
	}

	static public int UndoStaticRandomMod( this int val )
	{
		return val ^ _staticRandomOffset;
	}
}
