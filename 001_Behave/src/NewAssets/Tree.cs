using System.Collections.Generic;
using System.Collections.ObjectModel;
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// One behaviour tree of a library: its components and the base connection to its root. The
	/// selection is editor state and is not saved.
	/// </summary>
	[ProtoContract(Name="Tree")]
	internal class Tree : Asset
	{
		[ProtoMember(1, Name = "Library", AsReference=true)]
		internal Library m_Library;

		[ProtoMember(2, Name = "Name")]
		internal string m_Name;

		[ProtoMember(3, Name = "Components", AsReference=true)]
		internal List<Component> m_Components = new List<Component>();

		[ProtoMember(4, Name = "BaseConnection", AsReference=true)]
		internal Connection m_BaseConnection;

		[ProtoMember(5, Name = "Frequency")]
		internal float m_Frequency;

		[ProtoMember(6, Name = "Comment")]
		internal string m_Comment = string.Empty;

		private Component m_SelectedComponent;
		private Parameter m_SelectedParameter;

		internal Tree()
		{
		}

		public Tree(string name, Library library)
		{
			m_Name = name;
			m_Library = library;
		}

		public Library Library
		{
			get { return m_Library; }
		}

		public ReadOnlyCollection<Component> Components
		{
			get { return m_Components.AsReadOnly(); }
		}

		public Connection BaseConnection
		{
			get { return m_BaseConnection; }
			set
			{
				if (m_BaseConnection == value) { return; }
				m_BaseConnection = value;
				IsDirty = true;
			}
		}

		public Component SelectedComponent
		{
			get { return m_SelectedComponent; }
			set { m_SelectedComponent = value; }
		}

		public Parameter SelectedParameter
		{
			get { return m_SelectedParameter; }
			set { m_SelectedParameter = value; }
		}

		/// <summary>
		/// A tree is dirty if it or any of its components is; clearing it clears them.
		/// </summary>
		public override bool IsDirty
		{
			get
			{
				if (base.IsDirty) { return true; }
				foreach (Component component in m_Components) { if (component.IsDirty) { return true; } }
				return false;
			}
			set
			{
				if (!value) { foreach (Component component in m_Components) { component.IsDirty = false; } }
				base.IsDirty = value;
			}
		}

		public Component Add(Component component)
		{
			if (m_Components.Contains(component)) { return component; }
			m_Components.Add(component);
			IsDirty = true;
			return component;
		}

		public bool Remove(Component component)
		{
			if (!m_Components.Remove(component)) { return false; }
			if (m_SelectedComponent == component) { m_SelectedComponent = null; }
			IsDirty = true;
			return true;
		}

		public int ComponentID(Component component)
		{
			return m_Components.IndexOf(component);
		}

		/// <summary>
		/// Brings every Reference in the library that targets this tree up to date with its
		/// parameters.
		/// </summary>
		public void EvaluateParameters()
		{
			foreach (Tree tree in m_Library.Trees)
			{
				foreach (Component component in tree.Components)
				{
					Reference reference = component as Reference;
					if (reference != null && reference.Target == this) { reference.EvaluateParameters(); }
				}
			}
		}

		[ProtoBeforeSerialization]
		internal void OnPreSerialization()
		{
			// Components are saved as belonging to this tree.
			foreach (Component component in m_Components) { component.m_Tree = this; }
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
