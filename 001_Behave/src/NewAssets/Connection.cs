/*
 * Links a source OutputComponent to a target Component, as an ordinary output or a decorator's
 * control link, with an enabled flag; the public constructors register the link with its source,
 * and one also makes it the Input of a given target.
 */
using ProtoBuf;

namespace Behave.NewAssets
{
	[ProtoContract(Name="Connection")]
	internal class Connection : Asset
	{
		[ProtoMember(1, Name = "From", AsReference=true)]
		internal OutputComponent m_From;

		[ProtoMember(2, Name = "To", AsReference=true)]
		internal Component 		 m_To;

		[ProtoMember(3, Name = "Control")]
		internal bool			 m_Control;

		[ProtoMember(4, Name = "Enabled")]
		internal bool			 m_Enabled = true;

		internal Connection()
		{

		}

		public Connection(OutputComponent from, bool control = false) 
		{
			SetFrom(from, control);
		}

		public Connection(OutputComponent from, Component to, bool control = false) 
		{ 
			SetFrom(from, control);

			m_To = to;
			if (m_To != null) { m_To.Input = this; }
		}

		/// <summary>
		/// Dirtiness includes the target node, and clearing it clears the target too.
		/// </summary>
		public override bool IsDirty
		{
			get { return base.IsDirty || To != null && To.IsDirty; }
			set
			{
				if (!value && To != null) { To.IsDirty = false; }
				base.IsDirty = value;
			}
		}

		/// <summary>
		/// The control flag is kept only when the source is a DecoratorComponent; otherwise the
		/// link is added as an ordinary output.
		/// </summary>
		private void SetFrom(OutputComponent from, bool control)
		{
			m_Control = false;

			m_From = from;
			if (m_From != null)
			{
				DecoratorComponent decorator = from as DecoratorComponent;
				if (control && decorator != null) { m_Control = true; decorator.Control = this; }
				else { m_From.AddOutput(this); }
			}
		}

		public OutputComponent From
		{
			get { return m_From; }
		}

		public Component To
		{
			get { return m_To; }
			set
			{
				if (m_To == value) { return; }
				m_To = value;
				IsDirty = true;
			}
		}

		public bool Control
		{
			get { return m_Control; }
		}

		public bool Enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) { return; }
				m_Enabled = value;
				IsDirty = true;
			}
		}

		public int ID { get { return To.ID; } }
	}
}
