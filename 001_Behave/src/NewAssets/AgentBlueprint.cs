/*
 * Keeps a named agent description with a base class string and a list of supported trees, tracking
 * edits through IsDirty. The tree list is serialized by reference and changes only through Add and
 * Remove, which ignore duplicates and absent trees.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ProtoBuf;
using UnityEngine;

namespace Behave.NewAssets
{
	[ProtoContract(Name="AgentBlueprint")]
	internal class AgentBlueprint : Asset
	{
		[ProtoMember(1, Name = "Name")]
		internal string m_Name;

		[ProtoMember(2, Name = "BaseClass")]
		internal string m_BaseClass;

		[ProtoMember(3, Name = "SupportedTrees", AsReference=true)]
		internal List<Tree> m_SupportedTrees = new List<Tree>();

		internal AgentBlueprint()
		{
		}


		public AgentBlueprint(string name)
		{
			m_Name = name;
		}

		/// <summary>
		/// The copy shares the same Tree objects as original rather than duplicates, and is added
		/// to library before returning.
		/// </summary>
		public AgentBlueprint(string name, AgentBlueprint original, Library library)
		{
			m_Name = name;
			m_BaseClass = original.BaseClass;
			m_SupportedTrees.AddRange(original.SupportedTrees);

			library.Add(this);
		}

		public string Name
		{
			get { return m_Name; }
			set
			{
				if (m_Name == value) { return; }
				m_Name = Library.CleanName(value);
				IsDirty = true;
			}
		}

		public string BaseClass
		{
			get { return m_BaseClass; }
			set
			{
				if (m_BaseClass == value) { return; }
				m_BaseClass = value;
				IsDirty = true;
			}
		}

		public override string ToString()
		{
			return m_Name;
		}
		
		public ReadOnlyCollection<Tree> SupportedTrees
		{ 
			get { return m_SupportedTrees.AsReadOnly(); } 
		}

		/// <summary>
		/// A tree already in the list is returned without marking the blueprint dirty.
		/// </summary>
		public Tree Add(Tree tree)
		{
			if (m_SupportedTrees.Contains(tree))
			{
				return tree;
			}

			m_SupportedTrees.Add(tree);

			IsDirty = true;
			return tree;
		}

		public bool Remove(Tree tree)
		{
			if (!m_SupportedTrees.Contains(tree))
			{
				return false;
			}

			m_SupportedTrees.Remove(tree);

			IsDirty = true;
			return true;
		}
	}
}
