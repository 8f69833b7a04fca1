using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// A named value that a component takes from the tree that references it. Its back-pointer to
	/// the component is cleared while saving and restored by the component.
	/// </summary>
	[ProtoContract(Name="Parameter")]
	internal class Parameter : Asset
	{
		[ProtoMember(1, Name = "Component", AsReference=true)]
		internal Component m_Component;

		[ProtoMember(2, Name = "Type")]
		internal ParameterType m_Type;

		[ProtoMember(3, Name = "Name")]
		internal string m_Name;

		internal Parameter()
		{
		}

		/// <summary>
		/// The copy attaches itself to its new owner.
		/// </summary>
		public Parameter(Parameter original, Component owner)
		{
			m_Type = original.m_Type;
			m_Name = original.m_Name;
			m_Component = owner;
			owner.Add(this);
		}

		public Component Component
		{
			get { return m_Component; }
		}
	}

	/// <summary>
	/// The value a Reference gives one parameter of its target tree.
	/// </summary>
	[ProtoContract(Name="ParameterValue")]
	internal class ParameterValue : Asset
	{
		[ProtoMember(1, Name = "Parameter", AsReference=true)]
		internal Parameter m_Parameter;

		[ProtoMember(2, Name = "StringValue")]
		internal string m_StringValue = string.Empty;

		[ProtoMember(3, Name = "FloatValue")]
		internal float m_FloatValue;

		internal ParameterValue()
		{
		}

		public ParameterValue(Parameter parameter)
		{
			m_Parameter = parameter;
		}

		public ParameterValue(ParameterValue original)
		{
			m_Parameter = original.m_Parameter;
			m_StringValue = original.m_StringValue;
			m_FloatValue = original.m_FloatValue;
		}
	}

	public enum ParameterType { Context, String, Float }
}
