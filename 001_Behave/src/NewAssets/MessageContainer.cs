/*
 * Defines the protobuf envelope for debugger messages and the version header written before saved
 * data. The required Type field says which kind of message the container holds. Payloads are
 * fields 2 to 18, declared in the same order as the MessageType values.
 */
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// The envelope of one debugger message: Type names the kind, and the property of that name
	/// carries it.
	/// </summary>
	[ProtoContract(Name = "MessageContainer")]
	public class MessageContainer : ProtocolMessage
	{
		/// <summary>
		/// Type is marked IsRequired, so protobuf-net writes it even when it holds the default
		/// BroadcastAvailable (0). It would otherwise leave that value out.
		/// </summary>
		[ProtoMember(1, Name = "Type", IsRequired = true)]
		public MessageType Type { get; set; }
		/// <summary>
		/// Each payload's field number is its MessageType value plus two: TickTree is value 7 and
		/// field 9. A new kind needs a matching enum value and member. Renumbering existing ones
		/// changes the wire format.
		/// </summary>
		[ProtoMember(2)] public BroadcastAvailable BroadcastAvailable { get; set; }
		[ProtoMember(3)] public InitialStateEnd InitialStateEnd { get; set; }
		[ProtoMember(4)] public AddAgent AddAgent { get; set; }
		[ProtoMember(5)] public AddTree AddTree { get; set; }
		[ProtoMember(6)] public AddAgentTrees AddAgentTrees { get; set; }
		[ProtoMember(7)] public UpdateTree UpdateTree { get; set; }
		[ProtoMember(8)] public SetTreePlugged SetTreePlugged { get; set; }
		[ProtoMember(9)] public TickTree TickTree { get; set; }
		[ProtoMember(10)] public ResetTree ResetTree { get; set; }
		[ProtoMember(11)] public AddOverride AddOverride { get; set; }
		[ProtoMember(12)] public RemoveOverride RemoveOverride { get; set; }
		[ProtoMember(13)] public UpdateOverride UpdateOverride { get; set; }
		[ProtoMember(14)] public RemoveTree RemoveTree { get; set; }
		[ProtoMember(15)] public RemoveAgent RemoveAgent { get; set; }
		[ProtoMember(16)] public AddBreakPoint AddBreakPoint { get; set; }
		[ProtoMember(17)] public RemoveBreakPoint RemoveBreakPoint { get; set; }
		[ProtoMember(18)] public UpdateBreakPoint UpdateBreakPoint { get; set; }
	}

	/// <summary>
	/// protobuf-net writes these as their int values, so reordering them changes what Type means in
	/// existing data.
	/// </summary>
	public enum MessageType
	{
		BroadcastAvailable, InitialStateEnd, AddAgent, AddTree, AddAgentTrees, UpdateTree, SetTreePlugged, TickTree, ResetTree,
		AddOverride, RemoveOverride, UpdateOverride, RemoveTree, RemoveAgent, AddBreakPoint, RemoveBreakPoint, UpdateBreakPoint
	}

	/// <summary>
	/// Sent ahead of saved data, so a reader can tell which format follows.
	/// </summary>
	[ProtoContract(Name = "VersionContainer")]
	internal class VersionContainer
	{
		/// <summary>
		/// Written as field 1 on its own, so the version can be read before the data that follows
		/// it is interpreted.
		/// </summary>
		[ProtoMember(1, Name = "Version")]
		internal int m_Version;

		internal VersionContainer()
		{
		}
	}
}
