using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// The saved unit: the trees, the agent blueprints and the names of the actions every agent
	/// must implement.
	/// </summary>
	[ProtoContract(Name="Library")]
	internal class Library : Asset
	{
		public const string kDefaultTreeName = "NewTree";

		[ProtoMember(1, Name = "Trees", AsReference=true)]
		internal List<Tree> m_Trees = new List<Tree>();

		[ProtoMember(2, Name = "AgentBlueprints", AsReference=true)]
		internal List<AgentBlueprint> m_AgentBlueprints = new List<AgentBlueprint>();

		[ProtoMember(3, Name = "MandatoryActions")]
		internal List<string> m_MandatoryActions = new List<string>();

		public Library()
		{
		}

		/// <summary>
		/// Names become identifiers in the generated library code, so only letters, digits and
		/// underscores are kept.
		/// </summary>
		public static string CleanName(string name)
		{
			StringBuilder clean = new StringBuilder();
			foreach (char c in name ?? string.Empty)
			{
				if (char.IsLetterOrDigit(c) || c == '_') { clean.Append(c); }
			}
			return clean.ToString();
		}

		public ReadOnlyCollection<Tree> Trees
		{
			get { return m_Trees.AsReadOnly(); }
		}

		/// <summary>
		/// The default tree name, numbered from 1 when a tree of that name exists.
		/// </summary>
		public string UniqueTreeName
		{
			get
			{
				string name = kDefaultTreeName;
				for (int i = 1; m_Trees.Exists(tree => tree.m_Name == name); i++) { name = kDefaultTreeName + i; }
				return name;
			}
		}

		public override bool IsDirty
		{
			get
			{
				if (base.IsDirty) { return true; }
				foreach (Tree tree in m_Trees) { if (tree.IsDirty) { return true; } }
				foreach (AgentBlueprint blueprint in m_AgentBlueprints) { if (blueprint.IsDirty) { return true; } }
				return false;
			}
			set
			{
				if (!value)
				{
					foreach (Tree tree in m_Trees) { tree.IsDirty = false; }
					foreach (AgentBlueprint blueprint in m_AgentBlueprints) { blueprint.IsDirty = false; }
				}
				base.IsDirty = value;
			}
		}

		public Tree Add(Tree tree)
		{
			if (m_Trees.Contains(tree)) { return tree; }
			m_Trees.Add(tree);
			IsDirty = true;
			return tree;
		}

		public AgentBlueprint Add(AgentBlueprint blueprint)
		{
			if (m_AgentBlueprints.Contains(blueprint)) { return blueprint; }
			m_AgentBlueprints.Add(blueprint);
			IsDirty = true;
			return blueprint;
		}

		[ProtoBeforeSerialization]
		internal void OnPreSerialization()
		{
			// Trees are saved as belonging to this library.
			foreach (Tree tree in m_Trees) { tree.m_Library = this; }
		}

		/// <summary>
		/// What was saved is clean.
		/// </summary>
		[ProtoAfterSerialization]
		internal void OnPostSerialisation()
		{
			IsDirty = false;
		}

		[ProtoAfterDeserialization]
		internal void OnDeserialized()
		{
			IsDirty = false;
		}
	}
}
