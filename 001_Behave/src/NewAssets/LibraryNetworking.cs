/*
 * Defines protobuf-net messages exchanged over the network, each a plain holder of tagged fields.
 * Every message derives from ProtocolMessage, which keeps unknown fields so they survive being
 * read and written again. The messages refer to agents, trees, overrides, breakpoints and
 * components by integer IDs and names, apart from AddTree, which also carries asset bytes and
 * action names. Unlike the asset classes, setters assign without change tracking.
 */
using System.Net;
using ProtoBuf;
using System;

namespace Behave.NewAssets
{
	[Serializable]
	public abstract class ProtocolMessage : IExtensible
	{
        private IExtension m_ExtensionObject;

		protected ProtocolMessage() 
        {
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            // Passing the field by ref lets the library assign new storage into it on first use.
            return ProtoBuf.Extensible.GetExtensionObject(ref m_ExtensionObject, createIfMissing);
        }
	}

	[ProtoContract(Name = "BroadcastAvailable")]
	public class BroadcastAvailable : ProtocolMessage
	{
		/// <summary>
		/// Held as raw address bytes so it serializes as a byte array: four for IPv4, sixteen for
		/// IPv6.
		/// </summary>
		private byte[] m_IP;
		private int m_Port;

		/// <summary>
		/// Parameterless constructors let protobuf-net create each message before filling its
		/// fields.
		/// </summary>
		public BroadcastAvailable()
		{

		}

		/// <summary>
		/// Splits endPoint into address bytes and port for the two tagged fields.
		/// </summary>
		public BroadcastAvailable(IPEndPoint endPoint)
		{
			m_IP = endPoint.Address.GetAddressBytes();
			m_Port = endPoint.Port;
		}

		/// <summary>
		/// Builds a new IPEndPoint on each read; IP must be set first, as IPAddress rejects a null
		/// byte array.
		/// </summary>
		public IPEndPoint EndPoint
		{
			get
			{
				return new IPEndPoint(new IPAddress(m_IP), m_Port);
			}
		}

		/// <summary>
		/// IsRequired makes protobuf-net write the value even when it equals the default, such as a
		/// port of zero.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name="IP", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public byte[] IP
		{
			get { return m_IP; }
			set { m_IP = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="Port", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int Port
		{
			get { return m_Port; }
			set { m_Port = value; }
		}
	}

	
	/// <summary>
	/// Has no fields, so the message type alone carries its meaning.
	/// </summary>
	[ProtoContract(Name = "InitialStateEnd")]
	public class InitialStateEnd : ProtocolMessage
	{
		public InitialStateEnd()
		{
		}
	}

	
	/// <summary>
	/// Pairs an agent ID with a name.
	/// </summary>
	[ProtoContract(Name = "AddAgent")]
	public class AddAgent : ProtocolMessage
	{
		private int m_ID;
		private string m_Name;

		public AddAgent()
		{

		}

		[ProtoMember(1, IsRequired = true, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		
	}

	
	/// <summary>
	/// Carries a tree's ID and name, its asset data as opaque bytes and an array of action names.
	/// </summary>
	[ProtoContract(Name = "AddTree")]
	public class AddTree : ProtocolMessage
	{
		private int m_ID;
		private string m_Name;
		private byte[] m_AssetData;
		private string[] m_LibraryActionNames;

		public AddTree()
		{
		}

		[ProtoMember(1, IsRequired = true, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		[ProtoMember(3, IsRequired = true, Name="AssetData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public byte[] AssetData
		{
			get { return m_AssetData; }
			set { m_AssetData = value; }
		}

		/// <summary>
		/// Names travel as a repeated string field in array order.
		/// </summary>
		[ProtoMember(4, IsRequired = true, Name="LibraryActionNames", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string[] LibraryActionNames
		{
			get { return m_LibraryActionNames; }
			set { m_LibraryActionNames = value; }
		}
	}

	
	/// <summary>
	/// Carries one ID and an array of tree IDs.
	/// </summary>
	[ProtoContract(Name = "AddAgentTrees")]
	public class AddAgentTrees : ProtocolMessage
	{
		private int m_ID;
		private int[] m_TreeIDs;

		public AddAgentTrees()
		{
		}

		[ProtoMember(1, IsRequired = true, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}

		/// <summary>
		/// The IDs travel as a repeated int field, kept in array order.
		/// </summary>
		[ProtoMember(2, IsRequired = true, Name="TreeIDs", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int[] TreeIDs
		{
			get { return m_TreeIDs; }
			set { m_TreeIDs= value; }
		}
	}

	
	/// <summary>
	/// Nests another UpdateTree in SubtreeUpdate, the only optional field, so a chain of updates
	/// can go any depth and ends where SubtreeUpdate is null.
	/// </summary>
	[ProtoContract(Name = "UpdateTree")]
	public class UpdateTree : ProtocolMessage
	{
		private int m_ID;
		private int m_ActiveComponentID;
		private bool m_Plugged;
		private UpdateTree m_SubtreeUpdate;

		public UpdateTree()
		{
		}

		[ProtoMember(1, IsRequired = true, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="ActiveComponentID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int ActiveComponentID
		{
			get { return m_ActiveComponentID; }
			set { m_ActiveComponentID = value; }
		}

		[ProtoMember(3, IsRequired = true, Name="Plugged", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool Plugged
		{
			get { return m_Plugged; }
			set { m_Plugged= value; }
		}

		/// <summary>
		/// Leaving it null omits the field from the output.
		/// </summary>
		[ProtoMember(4, IsRequired = false, Name="SubtreeUpdate", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public UpdateTree SubtreeUpdate
		{
			get { return m_SubtreeUpdate; }
			set { m_SubtreeUpdate = value; }
		}
	}

	
	/// <summary>
	/// Carries a tree ID and a plugged flag, the same pair UpdateTree holds beside its component
	/// ID.
	/// </summary>
	[ProtoContract(Name = "SetTreePlugged")]
	public class SetTreePlugged : ProtocolMessage
	{
		private int m_ID;
		private bool m_Plugged;

		public SetTreePlugged()
		{
		}

		[ProtoMember(1, IsRequired = true, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="Plugged", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool Plugged
		{
			get { return m_Plugged; }
			set { m_Plugged = value; }
		}
	}

	
	/// <summary>
	/// Carries only a tree ID; ResetTree, RemoveTree and RemoveAgent share this one-field layout
	/// under other contract names.
	/// </summary>
	[ProtoContract(Name = "TickTree")]
	public class TickTree : ProtocolMessage
	{
		private int m_ID;

		public TickTree()
		{
		}

		[ProtoMember(1, IsRequired = true, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}
	}

	
	[ProtoContract(Name = "ResetTree")]
	public class ResetTree : ProtocolMessage
	{
		private int m_ID;

		public ResetTree()
		{
		}

		[ProtoMember(1, IsRequired = true, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}
	}

	
	/// <summary>
	/// Holds a tree ID, a name, an integer value and an enabled flag.
	/// </summary>
	[ProtoContract(Name = "AddOverride")]
	public class AddOverride : ProtocolMessage
	{
		private int m_TreeID;
		private string m_Name;
		private int m_Value;
		private bool m_Enabled;

		public AddOverride()
		{
		}

		[ProtoMember(1, IsRequired = true, Name="TreeID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int TreeID
		{
			get { return m_TreeID; }
			set { m_TreeID = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		[ProtoMember(3, IsRequired = true, Name="Value", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		[ProtoMember(4, IsRequired = true, Name="Enabled", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool Enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	
	/// <summary>
	/// Carries only the tree ID and name fields of AddOverride.
	/// </summary>
	[ProtoContract(Name = "RemoveOverride")]
	public class RemoveOverride : ProtocolMessage
	{
		private int m_TreeID;
		private string m_Name;

		public RemoveOverride()
		{
		}

		[ProtoMember(1, IsRequired = true, Name="TreeID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int TreeID
		{
			get { return m_TreeID; }
			set { m_TreeID = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}
	}

	
	/// <summary>
	/// Same four tags as AddOverride under its own contract name, so the two differ only by message
	/// type.
	/// </summary>
	[ProtoContract(Name = "UpdateOverride")]
	public class UpdateOverride : ProtocolMessage
	{
		private int m_TreeID;
		private string m_Name;
		private int m_Value;
		private bool m_Enabled;

		public UpdateOverride()
		{
		}

		[ProtoMember(1, IsRequired = true, Name="TreeID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int TreeID
		{
			get { return m_TreeID; }
			set { m_TreeID = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		[ProtoMember(3, IsRequired = true, Name="Value", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		[ProtoMember(4, IsRequired = true, Name="Enabled", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool Enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	
	[ProtoContract(Name = "RemoveTree")]
	public class RemoveTree : ProtocolMessage
	{
		private int m_ID;

		public RemoveTree()
		{
		}

		[ProtoMember(1, IsRequired = true, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}
	}

	
	[ProtoContract(Name = "RemoveAgent")]
	public class RemoveAgent : ProtocolMessage
	{
		private int m_ID;

		public RemoveAgent()
		{
		}

		[ProtoMember(1, IsRequired = true, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}
	}

	
	/// <summary>
	/// Addresses a component by tree ID and component ID, as the other breakpoint messages do.
	/// </summary>
	[ProtoContract(Name = "AddBreakPoint")]
	public class AddBreakPoint : ProtocolMessage
	{
		/// <summary>
		/// Both fields are declared on one line but still map to tags 1 and 2 through the property
		/// attributes.
		/// </summary>
		private int m_TreeID, m_ComponentID;

		public AddBreakPoint()
		{
		}

		[ProtoMember(1, IsRequired = true, Name="TreeID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int TreeID
		{
			get { return m_TreeID; }
			set { m_TreeID = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="ComponentID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int ComponentID
		{
			get { return m_ComponentID; }
			set { m_ComponentID = value; }
		}
	}

	
	/// <summary>
	/// Same two fields as AddBreakPoint.
	/// </summary>
	[ProtoContract(Name = "RemoveBreakPoint")]
	public class RemoveBreakPoint : ProtocolMessage
	{
		private int m_TreeID;
		private int m_ComponentID;

		public RemoveBreakPoint()
		{
		}

		[ProtoMember(1, IsRequired = true, Name="TreeID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int TreeID
		{
			get { return m_TreeID; }
			set { m_TreeID = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="ComponentID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int ComponentID
		{
			get { return m_ComponentID; }
			set { m_ComponentID = value; }
		}
	}

	
	/// <summary>
	/// Adds an enabled flag as tag 3 to the tree and component IDs.
	/// </summary>
	[ProtoContract(Name = "UpdateBreakPoint")]
	public class UpdateBreakPoint : ProtocolMessage
	{
		private int m_TreeID;
		private int m_ComponentID;
		private bool m_Enabled;
		
		public UpdateBreakPoint()
		{
		}

		[ProtoMember(1, IsRequired = true, Name="TreeID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int TreeID
		{
			get { return m_TreeID; }
			set { m_TreeID = value; }
		}

		[ProtoMember(2, IsRequired = true, Name="ComponentID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public int ComponentID
		{
			get { return m_ComponentID; }
			set { m_ComponentID = value; }
		}

		[ProtoMember(3, IsRequired = true, Name="Enabled", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool Enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}
}
