/*
 * Base of the editable assets, holding a dirty flag that .NET serialization skips.
 */
using System;

namespace Behave.NewAssets
{
	[Serializable]
	internal abstract class Asset
	{
		[NonSerialized]
		protected bool m_IsDirty;

		internal Asset()
		{
		}

		public virtual bool IsDirty
		{
			get { return m_IsDirty; }
			set { m_IsDirty = value; }
		}
	}
	
	class DeprecatedAttribute : Attribute { }
}
