// Replaces the agsXMPP library's element types (Jid, Xml.Dom.Element, protocol.client Message/Presence/IQ and their enums, roster item, socket type) used by the game.
using System.Collections.Generic;

namespace agsXMPP
{
	/// <summary>An XMPP address "user@server/resource".</summary>
	public class Jid
	{
		public string User;
		public string Server;
		public string Resource;

		public Jid(string jid)
		{
			string rest = jid ?? string.Empty;
			int slash = rest.IndexOf('/');
			if (slash >= 0) {
				Resource = rest.Substring(slash + 1);
				rest = rest.Substring(0, slash);
			}
			int at = rest.IndexOf('@');
			User = at >= 0 ? rest.Substring(0, at) : null;
			Server = at >= 0 ? rest.Substring(at + 1) : rest;
		}

		public static implicit operator Jid(string jid) { return jid == null ? null : new Jid(jid); }

		public override string ToString()
		{
			return (User != null ? User + "@" : "") + Server + (Resource != null ? "/" + Resource : "");
		}
	}
}

namespace agsXMPP.Xml.Dom
{
	public class Element
	{
		public string TagName;
		public readonly List<Element> ChildNodes = new List<Element>();

		public Element(string tagName) { TagName = tagName; }

		/// <summary>The first direct child with this tag name, or null.</summary>
		public Element SelectSingleElement(string tagName)
		{
			return ChildNodes.Find(e => e.TagName == tagName);
		}
	}
}

namespace agsXMPP.net
{
	public enum SocketConnectionType
	{
		WebSocket,
	}
}

namespace agsXMPP.protocol.client
{
	public enum MessageType
	{
		normal,
		chat,
	}

	public enum ShowType
	{
		NONE = -1,
		chat,
	}

	public enum IqType
	{
		result,
	}

	public class Message : Xml.Dom.Element
	{
		public Jid To;
		public MessageType Type;
		/// <summary>
		/// A plain field that adds no body child, so SelectSingleElement("body") finds nothing
		/// here, unlike agsXMPP, whose Body is kept as a body child element.
		/// </summary>
		public string Body;

		public Message() : base("message") { }

		public Message(Jid to, MessageType type, string body) : base("message")
		{
			To = to;
			Type = type;
			Body = body;
		}
	}

	public class Presence : Xml.Dom.Element
	{
		public Presence() : base("presence") { }
	}

	public class IQ : Xml.Dom.Element
	{
		public string Id;
		public IqType Type;
		public Jid From;
		public Jid To;

		public IQ(IqType type, Jid from, Jid to) : base("iq")
		{
			Type = type;
			From = from;
			To = to;
		}
	}
}

namespace agsXMPP.protocol.iq.roster
{
	public class RosterItem : Xml.Dom.Element
	{
		public RosterItem() : base("item") { }
	}
}
