using System.Collections.Generic;

namespace ArabicSupport
{
	internal class ArabicTable
	{
		private static List< ArabicMapping > table;
		private static ArabicTable mInstance = null;

		/// <summary>
		/// Assigns the static list, so each construction replaces the shared table.
		/// </summary>
		private ArabicTable()
		{
			table = new List< ArabicMapping > ();
			
			// Supported Arabic characters
			// Source: http://www.unicode.org/charts/PDF/U0600.pdf
			table.Add( new ArabicMapping( '\u0621', '\uFE80' ) ); // Hamza
			// Order only matters for duplicates, since Lookup returns the first match; none are
			// duplicated here.
			table.Add( new ArabicMapping( '\u0627', '\uFE8D' ) ); // Alef
			table.Add( new ArabicMapping( '\u0623', '\uFE83' ) ); // Alef with Hamza above
			table.Add( new ArabicMapping( '\u0624', '\uFE85' ) ); // Waw with Hamza above
			table.Add( new ArabicMapping( '\u0625', '\uFE87' ) ); // Alef with Hamza below
			table.Add( new ArabicMapping( '\u0649', '\uFEEF' ) ); // Alef Maksura
			table.Add( new ArabicMapping( '\u0626', '\uFE89' ) ); // Yeh with Hamza above
			table.Add( new ArabicMapping( '\u0628', '\uFE8F' ) ); // Beh
			table.Add( new ArabicMapping( '\u062A', '\uFE95' ) ); // Teh
			table.Add( new ArabicMapping( '\u062B', '\uFE99' ) ); // Theh
			table.Add( new ArabicMapping( '\u062C', '\uFE9D' ) ); // Jeem
			table.Add( new ArabicMapping( '\u062D', '\uFEA1' ) ); // Hah
			table.Add( new ArabicMapping( '\u062E', '\uFEA5' ) ); // Khah
			table.Add( new ArabicMapping( '\u062F', '\uFEA9' ) ); // Dal
			table.Add( new ArabicMapping( '\u0630', '\uFEAB' ) ); // Thal
			table.Add( new ArabicMapping( '\u0631', '\uFEAD' ) ); // Reh
			table.Add( new ArabicMapping( '\u0632', '\uFEAF' ) ); // Zain
			table.Add( new ArabicMapping( '\u0633', '\uFEB1' ) ); // Seen
			table.Add( new ArabicMapping( '\u0634', '\uFEB5' ) ); // Sheen
			table.Add( new ArabicMapping( '\u0635', '\uFEB9' ) ); // Sad
			table.Add( new ArabicMapping( '\u0636', '\uFEBD' ) ); // Dad
			table.Add( new ArabicMapping( '\u0637', '\uFEC1' ) ); // Tah
			table.Add( new ArabicMapping( '\u0638', '\uFEC5' ) ); // Zah
			table.Add( new ArabicMapping( '\u0639', '\uFEC9' ) ); // Ain
			table.Add( new ArabicMapping( '\u063A', '\uFECD' ) ); // Ghain
			table.Add( new ArabicMapping( '\u0641', '\uFED1' ) ); // Feh
			table.Add( new ArabicMapping( '\u0642', '\uFED5' ) ); // Qaf
			table.Add( new ArabicMapping( '\u0643', '\uFED9' ) ); // Kaf
			table.Add( new ArabicMapping( '\u0644', '\uFEDD' ) ); // Lam
			table.Add( new ArabicMapping( '\u0645', '\uFEE1' ) ); // Meem
			table.Add( new ArabicMapping( '\u0646', '\uFEE5' ) ); // Noon
			table.Add( new ArabicMapping( '\u0647', '\uFEE9' ) ); // Heh
			table.Add( new ArabicMapping( '\u0648', '\uFEED' ) ); // Waw
			table.Add( new ArabicMapping( '\u064A', '\uFEF1' ) ); // Yeh
			table.Add( new ArabicMapping( '\u0622', '\uFE81' ) ); // Alef with Madda above
			table.Add( new ArabicMapping( '\u0629', '\uFE93' ) ); // Teh Marbuta
			// These last entries map into the Presentation Forms-A block rather than Forms-B.
			table.Add( new ArabicMapping( '\u067E', '\uFB56' ) ); // Peh
			table.Add( new ArabicMapping( '\u0686', '\uFB7A' ) ); // Tcheh
			table.Add( new ArabicMapping( '\u0698', '\uFB8A' ) ); // Jeh
			table.Add( new ArabicMapping( '\u06AF', '\uFB92' ) ); // Gaf
		}
		
		/// <summary>
		/// Lazily created singleton; the null check is not locked, so concurrent first access could
		/// build the table twice.
		/// </summary>
		internal static ArabicTable Instance
		{
			get
			{
				if( mInstance == null )
					mInstance = new ArabicTable();
				
				return mInstance;
			}
		}
		
		/// <summary>
		/// Linear scan over the table; characters without a mapping are returned unchanged.
		/// </summary>
		internal int Lookup( int key )
		{
			foreach( ArabicMapping mapping in table )
				{
					if( mapping.from == key )
						return mapping.to;
				}
			return key;
		}
		}

}
