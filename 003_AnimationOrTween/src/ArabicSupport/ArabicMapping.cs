/*
 * Each pair maps one character code to its replacement; ArabicTable.Lookup searches the pairs by
 * from and returns to.
 */
namespace ArabicSupport
{
	internal class ArabicMapping
	{
		public int from;
		public int to;

		public ArabicMapping( int from, int to )
		{
			this.from = from;
			this.to = to;
		}
	}
}
