/*
 * Holds the state shared by every tree node type: owning tree, incoming connection, flags,
 * context, comment and parameters. Nodes are created new, copied by reflection into another tree,
 * or converted from older Assets components, and static helpers delete a node, move it into a tree
 * of its own, limit parameter counts and drag a subtree. Dirtiness covers the node and its
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using UnityEngine;
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Each ProtoInclude tag selects the concrete subtype on the wire, so 101 to 103 must stay
	/// stable for stored data to load.
	/// </summary>
	[ProtoContract(Name="Component"), ProtoInclude(101, typeof(OutputComponent)), ProtoInclude(102, typeof(Reference)), ProtoInclude(103, typeof(Action))]
	internal abstract class Component : Node
	{
		public const float kDefaultYPosition = 70;

		[ProtoMember(1, Name = "Tree", AsReference = true)]
		internal Tree m_Tree;

		[ProtoMember(2, Name = "Input", AsReference = true)]
		internal Connection m_Input;

		[ProtoMember(3, Name = "Invert")]
		internal bool m_Invert;

		[ProtoMember(4, Name = "Instant")]
		internal bool m_Instant;

		public abstract string Description { get; }

		[ProtoMember(5, Name = "Context")]
		internal string m_Context = string.Empty;

		[ProtoMember(6, Name = "Comment")]
		internal string m_Comment = string.Empty;

		[ProtoMember(7, Name="Parameters", AsReference=true)]
		internal List<Parameter> m_Parameters = new List<Parameter>();

		internal Component()
		{
		}

		public Component(Tree tree)
		{
			m_Tree = tree;
			m_Tree.Add(this);
		}

		/// <summary>
		/// Input is not copied, so the new node starts with no incoming connection.
		/// </summary>
		public Component(Component original, Tree tree)
			: base(original)
		{
			m_Tree = tree;
			m_Tree.Add(this);

			m_Invert = original.m_Invert;
			m_Instant = original.m_Instant;
			m_Context = original.m_Context;
			m_Comment = original.m_Comment;
			foreach (Parameter p in original.Parameters) { new Parameter(p, this); }
		}

		public Component(Assets.Component original, Dictionary<Assets.Tree,Tree> treeMapping, Tree tree)
		{
			m_Tree = tree;
			m_Tree.Add(this);

			m_Invert = original.Invert;
			m_Instant = original.Instant;
			m_Context = original.Context;
			m_Comment = original.Comment;
			Position = new Point(original.Position.X, original.Position.Y);
		}
		
		[ProtoAfterDeserialization]
		internal virtual void OnDeserialized()
		{
			foreach (Parameter p in m_Parameters) { p.m_Component = this; }
		}

		/// <summary>
		/// Parameter back references are cleared before writing, restored afterwards by
		/// OnPostSerialisation and set again after reading, so each owner is rebuilt from the list.
		/// </summary>
		[ProtoBeforeSerialization]
		internal virtual void OnPreSerialization()
		{
			foreach (Parameter p in m_Parameters) { p.m_Component = null; }
		}

		[ProtoAfterSerialization]
		internal virtual void OnPostSerialisation()
		{
			OnDeserialized();
		}

		/// <summary>
		/// Reads dirty when the node or any parameter is; clearing also clears each parameter,
		/// while setting true touches only the node.
		/// </summary>
		public override bool IsDirty
		{
			get
			{
				if (base.IsDirty) { return true; }
				foreach (Parameter p in m_Parameters) { if (p.IsDirty) { return true; } }
				return false;
			}
			set
			{
				if (!value) { foreach (Parameter p in m_Parameters) { p.IsDirty = false; } }
				base.IsDirty = value;
			}
		}

		public Tree Tree
		{
			get { return m_Tree; }
		}

		public int ID
		{
			get { return m_Tree.ComponentID(this); }
		}

		/// <summary>
		/// Walks up from each connection to its source node's input. A connection with no source is
		/// the top, and the node is attached only if it is the tree's BaseConnection; a missing
		/// input on the way yields true. For child C of root R, C.Input leads to R, R.Input is
		/// BaseConnection, so the result is false.
		/// </summary>
		public bool Dangling
		{
			get
			{
				for (Connection input = Input; input != null; input = input.From.Input)
				{
					if (input.From == null) { return !(Tree.BaseConnection == input); }
				}
				return true;
			}
		}

		public Connection Input
		{
			get { return m_Input; }
			set
			{
				if (m_Input == value) { return; }
				m_Input = value;
				IsDirty = true;
			}
		}

		public bool Invert
		{
			get { return m_Invert; }
			set
			{
				if (m_Invert == value) { return; }
				m_Invert = value;
				IsDirty = true;
			}
		}

		public virtual bool Instant
		{
			get { return m_Instant; }
			set
			{
				if (m_Instant == value) { return; }
				m_Instant = value;
				IsDirty = true;
			}
		}
		
		/// <summary>
		/// Null and empty both read as an empty string; the setter stores an empty string for
		/// either and the CleanName result otherwise.
		/// </summary>
		public string Context
		{
			get { return string.IsNullOrEmpty(m_Context) ? string.Empty : m_Context; }
			set
			{
				if (m_Context != null && m_Context.Equals(value)) { return; }
				m_Context = string.IsNullOrEmpty(value) ? string.Empty : Library.CleanName(value);
				IsDirty = true;
			}
		}

		public string Comment
		{
			get { return m_Comment; }
			set
			{
				if (m_Comment.Equals(value)) { return; }
				m_Comment = value;
				IsDirty = true;
			}
		}

		public ReadOnlyCollection<Parameter> Parameters
		{
			get { return m_Parameters.AsReadOnly(); }
		}

		/// <summary>
		/// After adding, every Reference in the library whose Target is this node's tree
		/// re-evaluates its parameters; a duplicate returns before that pass.
		/// </summary>
		public Parameter Add(Parameter parameter)
		{
			if(m_Parameters.Contains(parameter)) { return parameter; }

			m_Parameters.Add(parameter);


			foreach (Tree tree in m_Tree.Library.Trees)
			{
				foreach (Component component in tree.Components)
				{
					Reference reference = component as Reference;
					if (reference != null && reference.Target == m_Tree) { reference.EvaluateParameters(); }
				}
			}

			IsDirty = true;
			return parameter;
		}

		public bool Remove(Parameter parameter)
		{
			if(!m_Parameters.Contains(parameter)) { return false; }

			// The tree's selection is cleared before removal, and the tree re-evaluates its
			// parameters afterwards.
			if (parameter.Component.Tree.SelectedParameter == parameter) { parameter.Component.Tree.SelectedParameter = null; }
			m_Parameters.Remove(parameter);

			m_Tree.EvaluateParameters();

			IsDirty = true;
			return true;
		}

		public int ParameterID(Parameter parameter)
		{
			return m_Parameters.IndexOf(parameter);
		}

		/// <summary>
		/// Finds by reflection a constructor taking the node's own type and a Tree, so each
		/// concrete subtype needs one for copying to work.
		/// </summary>
		public static Component Copy(Component original, Tree destinationTree)
		{
			return (Component)original.GetType().GetConstructor(new Type[] { original.GetType(), typeof(Tree) }).Invoke(new object[] { original, destinationTree });
		}

		public static Component Copy(Assets.Component original, Dictionary<Assets.Tree, Tree> treeMapping, Tree destinationTree)
		{
			// Maps the older type to the class with the same name in this namespace, looked up in
			// the assembly of this class.
			return (Component)(typeof(Component).Assembly.GetType("Behave.NewAssets." + original.GetType().Name).GetConstructor(new Type[] { original.GetType(), treeMapping.GetType(), typeof(Tree) }).Invoke(new object[] { original, treeMapping, destinationTree }));
		}

		/// <summary>
		/// Removes the node from its tree, then detaches it from its parent, or clears
		/// BaseConnection if it was the root. Output and control children stay in the tree but lose
		/// their Input, so they become dangling.
		/// </summary>
		public static void Delete(Component component)
		{
			component.Tree.Remove(component);

			if(component.Input != null)
			{
				if (component.Input.From != null) { component.Input.From.RemoveOutput(component.Input); }
				else { component.Tree.BaseConnection = null; }
				component.Input.To = null;
				component.Input = null;
			}

			OutputComponent outputComponent = component as OutputComponent;
			if(outputComponent != null)
			{
				foreach (Connection outputConnection in outputComponent.Output)
				{
					if (outputConnection.To != null)
					{
						outputConnection.To.Input = null;
						outputConnection.To = null;
					}
				}
			}

			DecoratorComponent decorator = component as DecoratorComponent;
			if (decorator != null && decorator.Control != null && decorator.Control.To != null)
			{
				decorator.Control.To.Input = null;
				decorator.Control.To = null;
			}
		}

		/// <summary>
		/// A copy becomes root of a new library tree and is dragged with any subtree to (0, 70):
		/// from (200, 300) the drag is (-200, -230). A Reference in the old tree takes the node's
		/// position and input before the original is purged and deleted.
		/// </summary>
		public static Tree FormNewTree(Component component)
		{
			Tree tree = component.m_Tree.Library.Add(new Tree(component.m_Tree.Library.UniqueTreeName, component.m_Tree.Library));

			tree.SelectedComponent = Copy(component, tree);
			tree.BaseConnection = new Connection(null, tree.SelectedComponent);
			Drag(tree.SelectedComponent, new Point(-tree.SelectedComponent.Position.X, -tree.SelectedComponent.Position.Y + kDefaultYPosition));

			Component reference = new Reference(tree, component.m_Tree);
			reference.Position = component.Position;
			if (component.m_Input != null)
			{
				reference.m_Input = component.m_Input;
				reference.m_Input.To = reference;
				component.m_Input = null;
			}

			if (component is OutputComponent) { ((OutputComponent)component).PurgeSubTree(); }
			Delete(component);
			return tree;
		}

		/// <summary>
		/// Any node may hold one parameter and an Action up to three: an Action with two returns
		/// true, with three false, and another node with one returns false.
		/// </summary>
		public static bool CanAddParameter(Component component)
		{
			if (component.Parameters.Count < 1) { return true; }
			if (component is Action && component.Parameters.Count < 3) { return true; }
			return false;
		}

		/// <summary>
		/// Moves the node and, when subtree is true, recurses into each connected output and
		/// control child; recursive calls always move their whole subtree.
		/// </summary>
		public static void Drag(Component component, Point drag, bool subtree = true)
		{
			component.Position = new Point(component.Position.X + drag.X, component.Position.Y + drag.Y);

			if(subtree)
			{
				OutputComponent outputComponent = component as OutputComponent;
				if(outputComponent != null)
				{
					foreach (Connection outputConnection in outputComponent.Output)
					{
						if (outputConnection.To != null) { Drag(outputConnection.To, drag); }
					}

					DecoratorComponent decorator = outputComponent as DecoratorComponent;
					if (decorator != null && decorator.Control != null && decorator.Control.To != null) { Drag(decorator.Control.To, drag); }
				}
			}
		}
	}
}
