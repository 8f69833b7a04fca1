using System;

namespace ArabicSupport
{
	/// <summary>
	/// Records a diacritic and the index of the character carrying it, so it can be reattached
	/// after shaping.
	/// </summary>
	internal class TashkeelLocation
	{
		// The Tashkeel being held
		public char tashkeel;

		// Index of the Arabic character that hold the tashkeel being iterated. 
		public int charPosition;

		public TashkeelLocation( char tashkeel, int charPosition )
		{
			this.tashkeel = tashkeel;
			this.charPosition = charPosition;
		}
	}
}
