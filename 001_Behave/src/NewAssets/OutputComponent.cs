/*
 * Defines the branching components of a behaviour tree and the Reference component that runs
 * another tree in its place. OutputComponent holds the outgoing connections, and
 * DecoratorComponent adds one control connection. The concrete kinds add their own settings and a
 * Description. Each type has three constructors: a parameterless one for the serializer, one
 * taking the owning tree, and a copy constructor taking the destination tree. The copy
 * constructors chain through their bases, so outputs and control children are copied recursively.
 * Reference keeps one ParameterValue for each Parameter declared by its target tree's components.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// A component with outgoing connections to its children. Copying one copies its whole
	/// subtree into the destination tree.
	/// </summary>
	[ProtoContract(Name="OutputComponent"), ProtoInclude(101, typeof(Decorator)), ProtoInclude(102, typeof(DecoratorComponent)), ProtoInclude(103, typeof(Sequence)), ProtoInclude(104, typeof(Selector)), ProtoInclude(105, typeof(PrioritySelector)), ProtoInclude(106, typeof(Parallel))]
	internal abstract class OutputComponent : Component
	{
		/// <summary>
		/// Saved by reference, so a Connection reached through several members is restored as a
		/// single object.
		/// </summary>
		[ProtoMember(1, Name = "Output", AsReference=true)]
		internal List<Connection> m_Output = new List<Connection>();

		/// <summary>
		/// Used by the serializer; fields keep their initializer defaults.
		/// </summary>
		internal OutputComponent()
		{
		}

		public OutputComponent(Tree tree) : base(tree) { }

		public OutputComponent(OutputComponent original, Tree tree)
			: base(original, tree)
		{
			foreach (Connection connection in original.Output)
			{
				// Each original connection gets a new Connection from this component to a copy of
				// its target, with the enabled flag carried over. A null target stays null. Copy
				// recurses into the child, so the whole branch below is duplicated into tree.
				new Connection(this, connection.To == null ? null : Copy(connection.To, tree)).m_Enabled = connection.m_Enabled;
			}
		}

		public ReadOnlyCollection<Connection> Output
		{
			get { return m_Output.AsReadOnly(); }
		}

		public void AddOutput(Connection connection)
		{
			// Adding a connection already present does nothing and leaves the dirty flag
			// unchanged.
			if (m_Output.Contains(connection)) { return; }
			m_Output.Add(connection);
			IsDirty = true;
		}

		public bool RemoveOutput(Connection connection)
		{
			// Only an actual removal marks the component dirty; an absent connection returns
			// false.
			if (!m_Output.Remove(connection)) { return false; }
			IsDirty = true;
			return true;
		}

		/// <summary>
		/// Deletes every component below this one from its tree; the component itself stays.
		/// </summary>
		public void PurgeSubTree()
		{
			// Direct children come from every output plus, for a DecoratorComponent, its control
			// child; connections with no target are skipped.
			List<Component> children = new List<Component>();
			foreach (Connection connection in m_Output) { if (connection.To != null) { children.Add(connection.To); } }
			DecoratorComponent decorator = this as DecoratorComponent;
			if (decorator != null && decorator.Control != null && decorator.Control.To != null) { children.Add(decorator.Control.To); }

			foreach (Component child in children)
			{
				// Each child's own branch is purged before the child is deleted, so deletion runs
				// bottom-up: for A→B→C, A.PurgeSubTree deletes C, then B.
				if (child is OutputComponent) { ((OutputComponent)child).PurgeSubTree(); }
				Delete(child);
			}
		}
	}

	/// <summary>
	/// An output component with one extra child, reached through its control connection.
	/// </summary>
	[ProtoContract(Name="DecoratorComponent"), ProtoInclude(101, typeof(Interrupter)), ProtoInclude(102, typeof(Repeater))]
	internal abstract class DecoratorComponent : OutputComponent
	{
		/// <summary>
		/// Kept apart from m_Output, so Output never lists the control connection.
		/// </summary>
		[ProtoMember(1, Name = "Control", AsReference=true)]
		internal Connection m_Control;

		internal DecoratorComponent()
		{
		}

		public DecoratorComponent(Tree tree) : base(tree) { }

		public DecoratorComponent(DecoratorComponent original, Tree tree)
			: base(original, tree)
		{
			// The control connection and its branch are copied the same way as outputs, after the
			// base constructor has copied those outputs.
			if (original.Control != null)
			{
				new Connection(this, original.Control.To == null ? null : Copy(original.Control.To, tree), true).m_Enabled = original.Control.m_Enabled;
			}
		}

		public Connection Control
		{
			get { return m_Control; }
			set
			{
				// Assigning the same connection again leaves the dirty flag unchanged.
				if (m_Control == value) { return; }
				m_Control = value;
				IsDirty = true;
			}
		}
	}

	[ProtoContract(Name="Decorator")]
	internal class Decorator : OutputComponent
	{
		[ProtoMember(1, Name = "Name")]
		internal string m_Name = "NewDecorator";

		[ProtoMember(2, Name = "StringParameter")]
		internal string m_StringParameter = string.Empty;

		[ProtoMember(3, Name = "FloatParameter")]
		internal float m_FloatParameter;

		internal Decorator()
		{
		}

		public Decorator(Tree tree) : base(tree) { }

		public Decorator(Decorator original, Tree tree)
			: base(original, tree)
		{
			// The base constructors have already copied the children; only this decorator's own
			// settings remain to copy.
			m_Name = original.m_Name;
			m_StringParameter = original.m_StringParameter;
			m_FloatParameter = original.m_FloatParameter;
		}

		public override string Description
		{
			get { return "A Decorator asks its IAgent whether to tick its child, through the decorator's own tick method, and passes on the child's result."; }
		}
	}

	[ProtoContract(Name="Sequence")]
	internal class Sequence : OutputComponent
	{
		internal Sequence()
		{
		}

		public Sequence(Tree tree) : base(tree) { }

		public Sequence(Sequence original, Tree tree) : base(original, tree) { }

		public override string Description
		{
			get { return "A Sequence ticks its children in order until one fails, and succeeds when all of them succeed."; }
		}
	}

	[ProtoContract(Name="Selector")]
	internal class Selector : OutputComponent
	{
		internal Selector()
		{
		}

		public Selector(Tree tree) : base(tree) { }

		public Selector(Selector original, Tree tree) : base(original, tree) { }

		public override string Description
		{
			get { return "A Selector ticks its children in order until one succeeds, and fails when all of them fail."; }
		}
	}

	/// <summary>
	/// Its outputs are named, one name an output, so the agent can pick the child to tick.
	/// </summary>
	[ProtoContract(Name="PrioritySelector")]
	internal class PrioritySelector : OutputComponent
	{
		/// <summary>
		/// Copied as-is alongside the output copies made by the base constructor.
		/// </summary>
		[ProtoMember(1, Name = "OutputNames")]
		internal List<string> m_OutputNames = new List<string>();

		internal PrioritySelector()
		{
		}

		public PrioritySelector(Tree tree) : base(tree) { }

		public PrioritySelector(PrioritySelector original, Tree tree)
			: base(original, tree)
		{
			m_OutputNames.AddRange(original.m_OutputNames);
		}

		public override string Description
		{
			get { return "A PrioritySelector asks the IAgent's SelectTopPriority which of its named children to tick."; }
		}
	}

	[ProtoContract(Name="Parallel")]
	internal class Parallel : OutputComponent
	{
		/// <summary>
		/// The defaults make the Parallel complete as soon as one child succeeds.
		/// </summary>
		[ProtoMember(1, Name = "ComponentCompletion")]
		internal ComponentCompletionType m_ComponentCompletion = ComponentCompletionType.One;

		[ProtoMember(2, Name = "ChildCompletion")]
		internal ChildCompletionType m_ChildCompletion = ChildCompletionType.Success;

		internal Parallel()
		{
		}

		public Parallel(Tree tree) : base(tree) { }

		public Parallel(Parallel original, Tree tree)
			: base(original, tree)
		{
			m_ComponentCompletion = original.m_ComponentCompletion;
			m_ChildCompletion = original.m_ChildCompletion;
		}

		public override string Description
		{
			get { return "A Parallel ticks all its children each tick, and completes when one or all of them complete with the chosen result."; }
		}
	}

	[ProtoContract(Name="Interrupter")]
	internal class Interrupter : DecoratorComponent
	{
		internal Interrupter()
		{
		}

		public Interrupter(Tree tree) : base(tree) { }

		public Interrupter(Interrupter original, Tree tree) : base(original, tree) { }

		public override string Description
		{
			get { return "An Interrupter ticks its child until its control child completes, then ends with the control child's result."; }
		}
	}

	[ProtoContract(Name="Repeater")]
	internal class Repeater : DecoratorComponent
	{
		internal Repeater()
		{
		}

		public Repeater(Tree tree) : base(tree) { }

		public Repeater(Repeater original, Tree tree) : base(original, tree) { }

		public override string Description
		{
			get { return "A Repeater ticks its child again each time it completes, until its control child completes."; }
		}
	}

	/// <summary>
	/// Ticks another tree of the library in its place, with a value for each parameter that the
	/// target tree's components declare.
	/// </summary>
	[ProtoContract(Name="Reference")]
	internal class Reference : Component
	{
		/// <summary>
		/// Held by reference, so the Reference points at the library's tree rather than at its own
		/// copy of it.
		/// </summary>
		[ProtoMember(1, Name = "Target", AsReference=true)]
		internal Tree m_Target;

		[ProtoMember(2, Name = "ParameterValues", AsReference=true)]
		internal List<ParameterValue> m_ParameterValues = new List<ParameterValue>();

		internal Reference()
		{
		}

		public Reference(Tree target, Tree owner)
			: base(owner)
		{
			m_Target = target;
			EvaluateParameters();
		}

		public Reference(Reference original, Tree tree)
			: base(original, tree)
		{
			// A copy shares the same target tree but gets its own ParameterValue objects, so
			// editing them leaves the original Reference unchanged.
			m_Target = original.m_Target;
			foreach (ParameterValue value in original.m_ParameterValues) { m_ParameterValues.Add(new ParameterValue(value)); }
		}

		public Tree Target
		{
			get { return m_Target; }
		}

		/// <summary>
		/// Keeps one value for each parameter of the target tree: values of parameters that are
		/// gone are dropped, new parameters get a value.
		/// </summary>
		public void EvaluateParameters()
		{
			List<Parameter> parameters = new List<Parameter>();
			// Parameters are gathered from every component of the target. With no target the list
			// is empty, so every stored value is removed.
			if (m_Target != null) { foreach (Component component in m_Target.Components) { parameters.AddRange(component.Parameters); } }

			// Example: values exist for P1 and P2, and the target now declares P2 and P3. P1 is
			// removed (removed = 1) and P3 gets a new value.
			int removed = m_ParameterValues.RemoveAll(value => !parameters.Contains(value.m_Parameter));
			// The count is taken after removal, so any value added below shows up as a change in
			// Count.
			int count = m_ParameterValues.Count;
			foreach (Parameter parameter in parameters)
			{
				if (!m_ParameterValues.Exists(value => value.m_Parameter == parameter)) { m_ParameterValues.Add(new ParameterValue(parameter)); }
			}

			// The component is marked dirty only when a value was dropped or added. An unchanged
			// set of parameters leaves the flag alone.
			if (removed > 0 || m_ParameterValues.Count != count) { IsDirty = true; }
		}

		public override string Description
		{
			get { return "A Reference ticks its target tree in its place, with the parameter values set here."; }
		}
	}

	/// <summary>
	/// Serialized by int value, so the order of these members must stay fixed.
	/// </summary>
	public enum ComponentCompletionType { One, All }

	public enum ChildCompletionType { Success, Failure, SuccessOrFailure }
}
