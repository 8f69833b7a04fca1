/*
 * Represents an action node of a behaviour tree with a name, one string parameter and one float
 * parameter, serialized with protobuf-net. It can be built new in a tree, copied from another
 * Action into a tree, or converted from the older Assets.Action, and each setter marks it dirty
 * only when the value changes.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

namespace Behave.NewAssets
{
	[ProtoContract(Name="Action")]
	internal class Action : Component
	{
		/// <summary>
		/// The tag numbers, not the declaration order, fix the wire layout, so FloatParameter keeps
		/// tag 3 although it is declared first.
		/// </summary>
		[ProtoMember(3, Name = "FloatParameter")]
		internal float m_FloatParameter;

		[ProtoMember(1, Name="Name")]
		internal string m_Name = "NewAction";

		[ProtoMember(2, Name = "StringParameter")]
		internal string m_StringParameter = string.Empty;

		/// <summary>
		/// Used by the deserializer; unlike the other constructors it registers the node with no
		/// tree.
		/// </summary>
		internal Action()
		{

		}

		public Action(Tree tree) : base(tree) { }

		/// <summary>
		/// The base constructor adds the copy to tree and copies the shared component fields, so
		/// only the action's own three fields are copied here.
		/// </summary>
		public Action(Action original, Tree tree)
			: base(original, tree)
		{
			m_Name = original.m_Name;
			m_StringParameter = original.m_StringParameter;
			m_FloatParameter = original.m_FloatParameter;
		}

		public Action(Assets.Action original, Dictionary<Assets.Tree, Tree> treeMapping, Tree tree)
			: base(original, treeMapping, tree) 
		{
			m_Name = original.Name;
			m_StringParameter = original.StringParameter;
			m_FloatParameter = original.FloatParameter;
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

		public string StringParameter
		{
			get { return m_StringParameter; }
			set
			{
				if (m_StringParameter == value) { return; }
				m_StringParameter = value;
				IsDirty = true;
			}
		}
		
		public float FloatParameter
		{
			get { return m_FloatParameter; }
			set
			{
				if (m_FloatParameter == value) { return; }
				m_FloatParameter = value;
				IsDirty = true;
			}
		}

		public override string Description
		{
			get
			{
				return "When Actions are ticked, their tick method or property get will be called on the IAgent given in the Tick call to the tree. If none is define, the default Tick method defined in IAgent is used and if a forward is set up then that is used in stead. The Action id and its parameters will be given in this call (if applicable) and whatever value is returned from the tick method, will be returned from the Actor node.\n\nThe name of the Action can be resolved by casting the id from Tree.ActiveID to BL(YourLibraryName).Actions.";
			}
		}
	}
}
