// Replaces the agsXMPP library's XmppClientConnection: a client of the server stand-in's push channel (a WebSocket), raising its events on the Unity main thread.
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using agsXMPP.net;
using agsXMPP.protocol.client;
using agsXMPP.protocol.iq.roster;
using agsXMPP.Xml.Dom;
using UnityEngine;

namespace agsXMPP
{
	public delegate void ObjectHandler(object sender);
	public delegate void XmppElementHandler(object sender, Element e);
	public delegate void ErrorHandler(object sender, Exception ex);
	public delegate void MessageHandler(object sender, Message msg);
	public delegate void PresenceHandler(object sender, Presence pres);
	public delegate void IqHandler(object sender, IQ iq);
	public delegate void RosterHandler(object sender, RosterItem item);

	/// <summary>
	/// Open connects to wss://ConnectServer:Port/ws (the host mapped to this machine by GAME_HOSTS),
	/// sends "login user password" and waits for "ok" (OnLogin) or "error ..." (OnAuthError). Each
	/// later text frame "verb json" arrives as a chat Message whose Body is that text (OnMessage).
	/// A Message sent to user@server goes out as "to user body"; presence as "presence show".
	/// Network work runs on background tasks; every event is raised from XmppDispatcher's Update,
	/// on the Unity main thread.
	/// </summary>
	public class XmppClientConnection
	{
		public string Server;
		public string ConnectServer;
		public int Port;
		public bool AutoAgents;
		public bool AutoPresence;
		public bool AutoRoster;
		public ShowType Show;

		public event ObjectHandler OnLogin;
		public event ObjectHandler OnClose;
		public event XmppElementHandler OnStreamError;
		public event XmppElementHandler OnAuthError;
		public event ErrorHandler OnSocketError;
		public event MessageHandler OnMessage;
		public event PresenceHandler OnPresence;
		public event RosterHandler OnRosterItem;
		public event ObjectHandler OnRosterEnd;
		public event IqHandler OnIq;

		readonly Channel<string> outbox = Channel.CreateUnbounded<string>();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		ClientWebSocket socket;
		bool authenticated;

		public XmppClientConnection(SocketConnectionType connectionType)
		{
			XmppDispatcher.Ensure();
		}

		/// <summary>True from OnLogin until the connection closes.</summary>
		public bool Authenticated { get { return authenticated; } }

		/// <summary>Starts connecting and returns; the outcome arrives as OnLogin, OnAuthError or OnSocketError.</summary>
		public void Open(string username, string password)
		{
			string url = "wss://" + (string.IsNullOrEmpty(ConnectServer) ? Server : ConnectServer) + ":" + Port + "/ws";
			XmppDispatcher.BeginConnect();
			Task.Run(() => Run(url, username, password));
		}

		public void Close()
		{
			authenticated = false;
			outbox.Writer.TryComplete();
			cancel.Cancel();
		}

		public void Send(Element element)
		{
			Message message = element as Message;
			if (message != null)
				outbox.Writer.TryWrite("to " + (message.To == null ? "" : message.To.User) + " " + message.Body);
		}

		public void SendMyPresence()
		{
			outbox.Writer.TryWrite("presence " + Show);
		}

		async Task Run(string url, string username, string password)
		{
			bool loggedIn = false;
			try {
				string mapped = UnityEngine.Internal.HostMap.Map(url);
				if (mapped == null)
					throw new WebSocketException("host not reachable: " + url);
				using (socket = new ClientWebSocket()) {
					await socket.ConnectAsync(new Uri(mapped), cancel.Token);
					await SendText("login " + username + " " + password);
					if (await ReceiveText() != "ok") {
						Post(() => { if (OnAuthError != null) OnAuthError(this, new Element("failure")); });
						XmppDispatcher.EndConnect();
						return;
					}
					loggedIn = true;
					Post(() => {
						if (cancel.IsCancellationRequested)
							return;
						authenticated = true;
						if (OnLogin != null)
							OnLogin(this);
					});
					XmppDispatcher.EndConnect();
					Task writer = Write();
					string text;
					while ((text = await ReceiveText()) != null) {
						Message message = new Message(null, MessageType.chat, text);
						Post(() => { if (OnMessage != null) OnMessage(this, message); });
					}
					outbox.Writer.TryComplete();
					await writer;
					if (socket.State == WebSocketState.Open || socket.State == WebSocketState.CloseReceived)
						await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
				}
			} catch (Exception e) {
				if (!loggedIn) {
					if (!cancel.IsCancellationRequested)
						Post(() => { if (OnSocketError != null) OnSocketError(this, e); });
					XmppDispatcher.EndConnect();
					return;
				}
			}
			Post(() => {
				authenticated = false;
				if (OnClose != null)
					OnClose(this);
			});
		}

		async Task Write()
		{
			await foreach (string text in outbox.Reader.ReadAllAsync(cancel.Token))
				await SendText(text);
		}

		Task SendText(string text)
		{
			return socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, cancel.Token);
		}

		/// <summary>The next text frame, or null when the socket closes.</summary>
		async Task<string> ReceiveText()
		{
			byte[] buffer = new byte[8192];
			System.IO.MemoryStream bytes = new System.IO.MemoryStream();
			while (true) {
				WebSocketReceiveResult result = await socket.ReceiveAsync(buffer, cancel.Token);
				if (result.MessageType == WebSocketMessageType.Close)
					return null;
				bytes.Write(buffer, 0, result.Count);
				if (result.EndOfMessage)
					return Encoding.UTF8.GetString(bytes.ToArray());
			}
		}

		static void Post(Action action) { XmppDispatcher.Post(action); }
	}
}
