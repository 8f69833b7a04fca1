/*
 * Keeps one XMPP-over-WebSocket session for the logged-in user and uses it to mirror a Blitz turn
 * live between two players. Game and UI events arrive through Messenger listeners. Each handler
 * checks that a Blitz game is running and then sends the opponent a chat message of the form
 * "notify <currentID>|<opponent id>|<event>". Incoming chat messages are queued by the library
 * callback and drained on the main thread by a coroutine started in Start, which routes them by
 * their first word to Messenger broadcasts or to NetworkController. Login, logout, pause and quit
 * open or tear down the session, and Update retries a lost session after five seconds while a user
 * id is set.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Behave.Runtime;

using agsXMPP;
using agsXMPP.protocol.client;
using agsXMPP.protocol.iq.roster;
using agsXMPP.Xml.Dom;
using agsXMPP.net;

public class WebSocketController : MonoBehaviour
{
    /// <summary>
    /// Filled by OnGetSocketConfigResponse before each connection attempt, from either the server's
    /// reply or WebSocketConfig.
    /// </summary>
    string led_server_name;
    string led_server_ip;
    int led_port;
    int led_secure_port;
    /// <summary>
    /// Set by attempt_connection and cleared on login, config fault, synchronous open failure or
    /// teardown. While it is set, neither Update nor attempt_connection starts another attempt.
    /// </summary>
    bool led_connecting;
    /// <summary>
    /// Realtime deadline for the next reconnect. Zero means no deadline is pending, so Update sets
    /// one on the first frame it finds the session down.
    /// </summary>
    float led_retry_connection_time;

    /// <summary>
    /// Read from PlayerPrefs on login and zeroed on logout. Update reconnects only while it is
    /// above zero, and its text form is the user name passed to Open.
    /// </summary>
    int led_user_id;

    /// <summary>
    /// Set on application quit so that Update stops reconnecting during shutdown.
    /// </summary>
    bool ml_exit;

    /// <summary>
    /// Replaced on every connection attempt. Teardown sets it to null first, so the checks in
    /// Update, SendTurn and the IQ handler see null rather than a connection being closed.
    /// </summary>
    XmppClientConnection xmppConn;

    /// <summary>
    /// Points at the first component that ran Awake; later copies do not replace it.
    /// </summary>
    public static WebSocketController Instance
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// Filled when the Blitz turn timer starts. A card's index here becomes the slot number sent to
    /// the opponent as 5 minus the index: index 0 goes out as 5 and index 4 as 1, and a card absent
    /// from the list gives IndexOf -1 and goes out as 6.
    /// </summary>
    private List<Card> cards = new List<Card>(); //List of cards to track order
    private static WebSocketController instance;

    /// <summary>
    /// True only when the singleton exists and its session has finished authentication, so a
    /// connection that is still opening reports false.
    /// </summary>
    public static bool IsOpen()
    {
        return instance != null && instance.xmppConn != null && instance.xmppConn.Authenticated;
    }

    void Awake()
    {
        // Only the first instance claims the static slot; a second component keeps running but
        // cannot be reached through Instance.
        if (instance == null)
        {
            instance = this;
        }
    }

    void OnEnable()
    {
        // Listeners are registered only in online mode, and OnDisable removes the same set under
        // the same check, so none of the handlers below run offline.
        if (!WebSocketConfig.online)
            return;

        Messenger.AddListener("OnLogedIn", OnLogedIn);
        Messenger.AddListener("OnLogedOut", OnLogedOut);

        Messenger.AddListener("OnEnterGame", OnEnterGame);
        Messenger.AddListener("OnLeaveGame", OnLeaveGame);

        Messenger.AddListener("OnTurnReplayStart", OnOnTurnReplayStart);
        Messenger.AddListener("OnTimerStarted", OnTimerStarted);
        Messenger.AddListener("OnTurnSubmiting", OnTurnSubmiting);
        Messenger.AddListener("OnUndoCommands", OnUndoCommands);
        Messenger.AddListener<GameAction>("OnActionExecuted", OnActionExecuted);

        Messenger.AddListener("OnShowExtraCardsPanel", OnShowExtraCardsPanel);
        Messenger.AddListener("OnShowCardsPanel", OnShowCardsPanel);

        Messenger.AddListener<Card>("OnCardSelected", OnCardSelected);
        Messenger.AddListener<float>("OnExtraCardSelected", OnExtraCardSelected);

        Messenger.AddListener<Card>("OnCardDeselectedWS", OnCardDeselectedWS);
        Messenger.AddListener("WSdeselectExtraCard", OnExtraCardDeselected);

        Messenger.AddListener<Card, Tile>("OnCardUseNotify", OnCardUseNotify);
        Messenger.AddListener<Card>("OnCardPutInDeck", OnCardPutInDeck);

        Messenger.AddListener("OnLeftButtonPressedEvent", OnLeftButtonPressedEvent);
        Messenger.AddListener("OnLeftButtonReleasedEvent", OnLeftButtonReleasedEvent);

        Messenger.AddListener("OnRightButtonPressedEvent", OnRightButtonPressedEvent);
        Messenger.AddListener("OnRightButtonReleasedEvent", OnRightButtonReleasedEvent);
    }

    void OnDisable()
    {
        if (!WebSocketConfig.online)
            return;

        Messenger.RemoveListener("OnLogedIn", OnLogedIn);
        Messenger.RemoveListener("OnLogedOut", OnLogedOut);

        Messenger.RemoveListener("OnEnterGame", OnEnterGame);
        Messenger.RemoveListener("OnLeaveGame", OnLeaveGame);

        Messenger.RemoveListener("OnTurnReplayStart", OnOnTurnReplayStart);
        Messenger.RemoveListener("OnTimerStarted", OnTimerStarted);
        Messenger.RemoveListener("OnTurnSubmiting", OnTurnSubmiting);
        Messenger.RemoveListener("OnUndoCommands", OnUndoCommands);
        Messenger.RemoveListener<GameAction>("OnActionExecuted", OnActionExecuted);

        Messenger.RemoveListener("OnShowExtraCardsPanel", OnShowExtraCardsPanel);
        Messenger.RemoveListener("OnShowCardsPanel", OnShowCardsPanel);
        Messenger.RemoveListener<Card>("OnCardSelected", OnCardSelected);
        Messenger.RemoveListener<Card>("OnCardDeselectedWS", OnCardDeselectedWS);
        Messenger.RemoveListener("WSdeselectExtraCard", OnExtraCardDeselected);
        Messenger.RemoveListener<float>("OnExtraCardSelected", OnExtraCardSelected);
        Messenger.RemoveListener<Card, Tile>("OnCardUseNotify", OnCardUseNotify);
        Messenger.RemoveListener<Card>("OnCardPutInDeck", OnCardPutInDeck);

        Messenger.RemoveListener("OnLeftButtonPressedEvent", OnLeftButtonPressedEvent);
        Messenger.RemoveListener("OnLeftButtonReleasedEvent", OnLeftButtonReleasedEvent);
        Messenger.RemoveListener("OnRightButtonPressedEvent", OnRightButtonPressedEvent);
        Messenger.RemoveListener("OnRightButtonReleasedEvent", OnRightButtonReleasedEvent);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!WebSocketConfig.online)
            return;
        
        // Pausing drops the session as logout does. Resuming reruns the login path, which rereads
        // the user id from PlayerPrefs and opens a fresh connection.
        if (pauseStatus)
        {
            OnLogedOut();
        }
        else
        {
            OnLogedIn();
        }
    }

    void OnLogedIn()
    {
        DebugUtils.Log("OnLogedIn");

        led_user_id = PlayerPrefsExt.GetInt("user_id");

        // Any existing session is torn down first, so a repeated login or a resume does not leave
        // a second connection with handlers still attached.
        if (xmppConn != null)
        {
            close_xmpp_connection();
            xmppConn = null;
        }

        attempt_connection();
    }

    void OnLogedOut()
    {
        DebugUtils.Log("OnLogedOut");
        
        // Zeroing the id is what stops Update from reconnecting once the session is closed.
        led_user_id = 0;

        if (xmppConn != null)
        {
            close_xmpp_connection();
            xmppConn = null;
        }
    }

    /// <summary>
    /// Marks the user as available for chat. It is called from the login callback because
    /// AutoPresence is turned off, and it does nothing until the session is authenticated.
    /// </summary>
    private void set_ConnectedPresence()
    {
        if (xmppConn != null && xmppConn.Authenticated)
        {
            xmppConn.Show = ShowType.chat;
            xmppConn.SendMyPresence();
        }
    }

    /// <summary>
    /// Clears the show state and resends presence; like its counterpart, it needs an authenticated
    /// session.
    /// </summary>
    private void set_DisconnectedPresence()
    {
        if (xmppConn != null && xmppConn.Authenticated)
        {
            xmppConn.Show = ShowType.NONE;
            xmppConn.SendMyPresence();
        }
    }

    void OnEnterGame()
    {

    }

    void OnLeaveGame()
    {

    }

    void OnOnTurnReplayStart()
    {
        // Sends "replaying" only in a Blitz game, on the local player's turn, and only before the
        // turn timer has started.
        if (!GameController.IsGame())
            return;

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
            return;

        if (GameController.Instance.IsTurnTimerStarted)
            return;

        if (!GameController.IsMyTurn())
            return;

        // Every notification is addressed to the opponent's player id. The receiver compares the
        // first field with its own currentID and dispatches on the third field.
        SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|replaying");
    }

    void OnTimerStarted()
    {
        if (!GameController.IsGame())
            return;

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
            return;

        // Order is fixed here at timer start. Slot numbers sent later are measured against the
        // deck as it stood then, even after cards are used or swapped. The receiver turns
        // timer_started into OnOpponentTurnStarted.
        cards.Clear();
        cards.AddRange(GameController.Instance.CurrentDeck.CardsArray());

        SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|timer_started");
    }

    void OnActionExecuted(GameAction action)
    {
        if (!GameController.IsGame())
            return;

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
            return;

        // Streams the state name only when currentGame.order is 0, the turn timer is running and
        // submission has not begun. The event is "action_" followed by the current state name.
        if (GameController.IsMyTurn() && GameController.Instance.IsTurnTimerStarted && NetworkController.Instance.currentGame.order == 0 && !GameController.Instance.IsGameSubmiting())
        {
            SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|action_" + GameController.Instance.GetCurrentStateName());
        }
    }

    void OnUndoCommands()
    {
        if (!GameController.IsGame())
            return;

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
            return;

        // Same conditions as OnActionExecuted minus the submitting check, so an undo sends the
        // state name the game is in after the undo.
        if (GameController.IsMyTurn() && GameController.Instance.IsTurnTimerStarted && NetworkController.Instance.currentGame.order == 0)
        {
            SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|action_" + GameController.Instance.GetCurrentStateName());
        }
    }

    void OnTurnSubmiting()
    {
        if (!GameController.IsGame())
            return;

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
            return;

        // Sent in any Blitz game whatever the turn; the receiver turns it into
        // OnOpponentSubmitingTurn.
        SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|submit");
    }

    void OnCardSelected(Card card)
    {
        if (!GameController.IsGame())
            return;

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
            return;

        // Extra cards are skipped here; their selection is sent by OnExtraCardSelected as a float
        // instead of a slot number.
        if (card.IsExtra)
            return;

        // A card at snapshot index 2 is sent as "cardselect_3", and the receiver broadcasts that 3
        // unchanged.
        SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|cardselect_" + (5 - cards.IndexOf(card)));
    }

    void OnCardDeselectedWS(Card card)
    {
        if (!GameController.IsGame())
            return;

        // Nothing is sent for a card without a view object, and extra cards are skipped below as
        // well.
        if (GameController.onlineGameMode != OnlineGameMode.Blitz || card.viewObj == null)
            return;

        if (card.IsExtra)
            return;

        // The receiver matches this exact word, "carddeselectselect_", so a change on either side
        // has to be made on both.
        SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|carddeselectselect_" + (5 - cards.IndexOf(card)));
    }


    void OnExtraCardDeselected()
    {
        if (!GameController.IsGame())
            return;

        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
            return;


        // Received as OnOpponentDeSelectExtraCard.
        SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|deselectextra");
    }

    void OnCardUseNotify(Card card, Tile tile)
    {
        if (!GameController.IsGame())
            return;

        // Cards without a view object and extra cards are not reported as used.
        if (GameController.onlineGameMode != OnlineGameMode.Blitz || card.viewObj == null || card.IsExtra)
            return;

        SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|carduse_" + (5 - cards.IndexOf(card)));
    }

    void OnCardPutInDeck(Card card)
    {
        if (!GameController.IsGame())
            return;

        // Extra cards are not filtered here, so a card missing from the snapshot goes out as
        // "cardswap_6".
        if (GameController.onlineGameMode != OnlineGameMode.Blitz || card.viewObj == null)
            return;

        SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|cardswap_" + (5 - cards.IndexOf(card)));
    }


    /// <summary>
    /// The four carousel button handlers send short codes: olbpe and olbre for left press and
    /// release, orbpe and orbre for right. Each sends only on the local player's turn.
    /// </summary>
    void OnLeftButtonPressedEvent()
    {
        if (!GameController.IsGame())
            return;

        if (GameController.onlineGameMode != OnlineGameMode.Blitz || !GameController.IsMyTurn())
            return;

        SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|olbpe");
    }

    void OnLeftButtonReleasedEvent()
    {
        if (!GameController.IsGame())
            return;

        if (GameController.onlineGameMode != OnlineGameMode.Blitz || !GameController.IsMyTurn())
            return;

        SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|olbre");
    }

    void OnRightButtonPressedEvent()
    {
        if (!GameController.IsGame())
            return;

        if (GameController.onlineGameMode != OnlineGameMode.Blitz || !GameController.IsMyTurn())
            return;

        SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|orbpe");
    }

    void OnRightButtonReleasedEvent()
    {
        if (!GameController.IsGame())
            return;

        if (GameController.onlineGameMode != OnlineGameMode.Blitz || !GameController.IsMyTurn())
            return;

        SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|orbre");
    }

    void OnExtraCardSelected(float time)
    {
        if (!GameController.IsGame())
            return;


        if (GameController.onlineGameMode != OnlineGameMode.Blitz)
            return;

        // The float is appended in its default string form and read back on the other side with
        // float.Parse; 1.5 travels as "extracardselect_1.5".
        SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|extracardselect_" + time);
    }

    void OnShowExtraCardsPanel()
    {
        if (!GameController.IsGame())
            return;

        if (GameController.onlineGameMode != OnlineGameMode.Blitz || !GameController.IsMyTurn())
            return;

        // Received as OnShowOpponentExtraCardsPanel. The plain deck panel below sends "deckselect"
        // and becomes OnShowOpponentCardsPanel.
        SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|deckextraselect");
    }

    void OnShowCardsPanel()
    {
        if (!GameController.IsGame())
            return;

        if (GameController.onlineGameMode != OnlineGameMode.Blitz || !GameController.IsMyTurn())
            return;

        SendTurn(NetworkController.Instance.Current.opponent.player.id.ToString(), "notify " + NetworkController.Instance.currentID + "|" + NetworkController.Instance.Current.opponent.player.id + "|deckselect");
    }

    // Use this for initialization
    void Start()
    {
        // The message pump starts once and runs whether or not a session exists, because it only
        // checks the queue each frame.
        StartCoroutine(read_xmpp_message());
    }

    // Update is called once per frame
    void Update()
    {
        // Reconnects only when the app is not quitting, no attempt is running, the session is not
        // authenticated and a user id is set.
        if (ml_exit)
            return;

        if (led_connecting)
            return;

        if (xmppConn != null && xmppConn.Authenticated)
            return;

        if (led_user_id <= 0)
            return;

        // Worked example: if the session is found down at 12.0 s, the deadline becomes 17.0 s. The
        // first frame at or after 17.0 s resets it to 0 and starts a new attempt.
        if (led_retry_connection_time == 0)
        {
            led_retry_connection_time = Time.realtimeSinceStartup + 5.0f;
        }

        if (Time.realtimeSinceStartup < led_retry_connection_time)
            return;
   
        led_retry_connection_time = 0;

        // Drops the dead connection object so the new attempt builds a fresh one.
        xmppConn = null;
        attempt_connection();
    }

    void attempt_connection()
    {
        if (!WebSocketConfig.online)
            return;

        // Returns while an attempt is in progress. The flag then stays set across the
        // socket-config request, so Update cannot start a second attempt during it.
        if (led_connecting)
            return;

        led_connecting = true;
        
        // Fetches the socket settings first; the connection itself is built in the response
        // callback.
        NetworkController.Instance.GetSocketStatus(OnGetSocketConfigResponse, OnGetSocketConfigFault);
    }

    void OnGetSocketConfigFault(Request rq) 
    {
        // Clearing the flag lets Update try again after its five-second delay.
        led_connecting = false;
    }

    void OnGetSocketConfigResponse(SocketConfigResponse response)
    {
        // A 200 reply supplies the host and ports, and any other code falls back to
        // WebSocketConfig. On the 200 path the one host serves as both connect name and server
        // address.
        if (response.code == 200)
        {
            led_server_name = response.Host;
            led_server_ip = response.Host;
            led_port = response.port;
            led_secure_port = response.secure_port;
        }
        else
        { 
            led_server_name = WebSocketConfig.server_name;
            led_server_ip = WebSocketConfig.server_ip;
            led_secure_port = WebSocketConfig.secure_port;
            led_port = WebSocketConfig.port;
        }
        
        DebugUtils.Log("Attempting to connect to " + led_server_name);
        
        // A new connection object is built for each attempt, and every handler is attached before
        // Open so no login or error event is missed.
        xmppConn = new XmppClientConnection (SocketConnectionType.WebSocket);
        xmppConn.OnLogin += xmppConn_OnLogin;
        xmppConn.OnClose += xmppConn_OnClose;
        xmppConn.OnStreamError += xmppConn_OnStreamError;
        xmppConn.OnAuthError += xmppConn_OnAuthError;
        xmppConn.OnSocketError += xmppConn_OnSocketError;
        
        xmppConn.OnMessage += xmppConn_OnMessage;
        xmppConn.OnPresence += xmppConn_OnPresence;
        xmppConn.OnRosterItem += xmppConn_OnRosterItem;
        xmppConn.OnRosterEnd += xmppConn_OnRosterEnd;
        
        xmppConn.OnIq += xmppConn_OnIq;
        
        // ConnectServer is the host the socket reaches and Server is the XMPP domain; SendTurn
        // uses Server as the domain of recipient addresses.
        xmppConn.ConnectServer = led_server_name;
        xmppConn.Server = led_server_ip;
        xmppConn.Port = led_port;
        
        // Automatic roster, presence and agent requests are off; presence is sent by hand in
        // set_ConnectedPresence after login.
        xmppConn.AutoRoster = false;
        xmppConn.AutoPresence = false;
        xmppConn.AutoAgents = false;
        
        // Open runs on its own thread, which is not joined, so the main thread does not wait; the
        // outcome comes back through the handlers attached above.
        new System.Threading.Thread(call_open_xmpp_connection).Start();   
    }

	void call_open_xmpp_connection()
    {
		try 
        {
			DebugUtils.Log("Opening xmpp connection....");
			// The user id is the account name and NetworkController.Token the password. An
			// exception thrown here clears led_connecting so that Update can retry, while later
			// failures arrive through the error handlers.
			xmppConn.Open (led_user_id.ToString(), NetworkController.Token);
		} 
        catch (Exception) 
        {
			led_connecting = false;
			DebugUtils.Log("XMPP could not connect");
		}
	}

    void close_xmpp_connection()
    {
        if (xmppConn != null)
        {
            try
            {
                XmppClientConnection con = xmppConn;
                // Avoid race condition in Update by asigning null at first
                xmppConn = null;
                led_connecting = false;

                // Handlers are detached before Close, so the close event cannot call back into
                // this method.
                con.OnLogin -= xmppConn_OnLogin;
                con.OnClose -= xmppConn_OnClose;
                con.OnStreamError -= xmppConn_OnStreamError;
                con.OnAuthError -= xmppConn_OnAuthError;
                con.OnSocketError -= xmppConn_OnSocketError;

                con.OnMessage -= xmppConn_OnMessage;
                con.OnPresence -= xmppConn_OnPresence;
                con.OnRosterItem -= xmppConn_OnRosterItem;
                con.OnRosterEnd -= xmppConn_OnRosterEnd;

                con.OnIq -= xmppConn_OnIq;

                // Any exception from detaching or closing is swallowed.
                con.Close();
            }
            catch (Exception) {}
        }

        // These run even when xmppConn was already null or Close threw, so the controller ends
        // idle either way.
        led_connecting = false;
        xmppConn = null;
    }
    
    /// <summary>
    /// Called by every notification handler. Without an authenticated session it only logs, and any
    /// exception is logged as a warning rather than rethrown, so game event handlers are not
    /// interrupted by network errors.
    /// </summary>
    internal void SendTurn(string toUserId, string mls_text)
    {
        try
        {
            DebugUtils.Log("Send Message (" + DateTime.Now.ToString("HH:mm:ss tt") + "): " + mls_text);

            if (xmppConn != null && xmppConn.Authenticated)
            {
                // The recipient address is the user id at the server domain, so opponent id 42
                // goes to "42@" followed by Server.
                string jid = toUserId + "@" + xmppConn.Server;
                xmppConn.Send(new agsXMPP.protocol.client.Message(jid, MessageType.chat, mls_text));
            }
            else
            {
                DebugUtils.Log("No active sessions found");
            }
        }
        catch (Exception e)
        {
            DebugUtils.LogWarning(e.ToString());
        }
    }

    void xmppConn_OnLogin (object sender)
    {
		DebugUtils.Log("Opened xmpp connection");
		// Ends the attempt so Update sees an authenticated session and stops retrying.
		led_connecting = false;
        set_ConnectedPresence();
    }

    /// <summary>
    /// Close, stream error, auth error and socket error all end in close_xmpp_connection. Update
    /// then reconnects after its five-second delay while a user id is set.
    /// </summary>
    void xmppConn_OnClose(object sender)
    {
        DebugUtils.Log("Closed xmpp connection");
        close_xmpp_connection();
    }

    void xmppConn_OnStreamError(object sender, Element e)
    {
        DebugUtils.Log("xmppConn_OnStreamError");
        close_xmpp_connection();
    }
    
    void xmppConn_OnAuthError(object sender, Element e)
    {
        DebugUtils.Log("xmppConn_OnAuthError");
        close_xmpp_connection();
    }
    
    void xmppConn_OnSocketError(object sender, Exception ex)
    {
        DebugUtils.Log("xmppConn_OnSocketError");
        close_xmpp_connection();
    }
    
    void xmppConn_OnMessage(object sender, agsXMPP.protocol.client.Message msg)
    {
        DebugUtils.Log("Message received :" + msg.Body);
        // Locked because the coroutine dequeues from this queue on the main thread.
        lock (xmppMessages)
        {
            xmppMessages.Enqueue(msg);
        }
    }

    /// <summary>
    /// Shared between the library's message callback and read_xmpp_message; every enqueue and
    /// dequeue takes a lock on it.
    /// </summary>
    Queue<agsXMPP.protocol.client.Message> xmppMessages = new Queue<agsXMPP.protocol.client.Message>();

    IEnumerator read_xmpp_message()
    {
        char[] delimiter = new char[] { ' ' };
        while (true)
        {
            if (xmppMessages.Count > 0)
            {
                try
                {
                    agsXMPP.protocol.client.Message msg;
                    lock (xmppMessages)
                    {
                        msg = xmppMessages.Dequeue();
                    }

                    // continue skips the yield, so after a non-chat message the loop handles the
                    // next queued message in the same frame.
                    if (msg.Type != MessageType.chat)
                        continue;

                    string messageBody = msg.Body;
                    // Splits the body on its first space into a command word and the rest; "notify
                    // 7|9|submit" gives "notify" and "7|9|submit".
                    string[] parts = messageBody.Trim().Split(delimiter, 2);

                    // The remainder is parsed as JSON for every command, though notify later reads
                    // parts[1] again as plain text. A body with no space leaves one part, so
                    // parts[1] throws and the catch below logs it.
                    Hashtable mlht_msg = MiniJsonExtensions.hashtableFromJson(parts[1]);

                    CommonResponse response;

                    // Commands are matched case-insensitively. NetworkController targets are
                    // reached through Unity's SendMessage, which calls the named method on that
                    // object's components.
                    switch (parts[0].ToLowerInvariant())
                    {
                        case "chat":

                            response = new IndexResponse(mlht_msg);

                            Messenger.Broadcast<IndexResponse>("OnIndexMessage", response as IndexResponse);
                            break;
                        case "prefs":

                            response = new PreferencesResponse(mlht_msg);

                            NetworkController.Instance.SendMessage("OnPreferences", response);
                            break;
                        case "game":
                            response = new GameResponse(mlht_msg);

                            NetworkController.Instance.SendMessage("OnEnterInCurrentGame", response);
                            break;
                        case "lobby":
                            response = new LobbyResponse(mlht_msg);

                            NetworkController.Instance.SendMessage("OnGamesList", response);
                            break;
                        case "blitz":
                        {
                            // blitz and quickblitz are handled the same way, as are cancel and
                            // quickcancel below.
                            GameReference gameReference = new GameReference(mlht_msg);
                            Messenger.Broadcast<GameReference>("OnBlitzMatch", gameReference);
                        }
                        break;
                        case "quickblitz":
                        {
                            GameReference gameReference = new GameReference(mlht_msg);
                            Messenger.Broadcast<GameReference>("OnBlitzMatch", gameReference);
                        }
                        break;
                        case "ping":
                            response = new BlitzIndexResponse(mlht_msg);
    
                            // A 406 ping is dropped while a Blitz random popup exists. Any other
                            // ping is forwarded only when no Blitz game is running, and is
                            // otherwise dropped.
                            if(GUIController.BlitzRandomPopup != null && response.code == 406)
                            {
                            }
                            else if(GameController.Instance == null || !GameController.IsGame() || GameController.onlineGameMode != OnlineGameMode.Blitz)
                            {    
                                NetworkController.Instance.SendMessage("OnBlitzChallengePing", response);
                            }
                            break;
                        case "move":
                            response = new MoveBlitzResponce(mlht_msg);
                            Messenger.Broadcast<MoveBlitzResponce>("OnBlitzMove", response as MoveBlitzResponce);
                            break;
                        case "cancel":
                            Messenger.Broadcast("OnBlitzRemoved");
                            break;
                        case "quickcancel":
                            Messenger.Broadcast("OnBlitzRemoved");
                            break;
                        case "notify":

                            // Notifications are applied only while the game state is Playing.
                            if (GameController.Instance.CurrentGameState == GameState.Playing)
                            {
                                string notification = parts[1];
                                char[] delimiterOne = new char[] { '|' };
                                // Limit 3 yields the sender's currentID, the recipient id and the
                                // event word, and any further '|' stays inside the event field.
                                string[] notifications = notification.Trim().Split(delimiterOne, 3);
                                int id = int.Parse(notifications[0]);
                                // Acts only when the sender's id matches this client's currentID
                                // and the game is replaying the opponent in real time; int.Parse
                                // throws on a non-numeric first field.
                                if (id == NetworkController.Instance.currentID && GameController.Instance.IsRealTimeReplaying)
                                {
                                    string notify = notifications[2].ToLowerInvariant();
                                    // Order matters: "extracardselect_" contains "cardselect_", so
                                    // it has to be tested first or extra-card selections would be
                                    // read as card slots.
                                    if (notify.Contains ("extracardselect_") ) 
                                    {
                                        char[] delimiterThree = new char[] { '_' };
                                        // The split runs on the whole notification, so the value
                                        // is whatever follows its first underscore:
                                        // "7|9|extracardselect_1.5" yields "1.5".
                                        string[] time = notification.Trim ().Split (delimiterThree, 2);

                                        Messenger.Broadcast<float> ("OnOpponentSelectExtraCard", float.Parse (time [1]));
                                    } 
                                    else if (notify.Contains ("cardselect_"))
                                    {
                                        char[] delimiterTwo = new char[] { '_' };
                                        string[] cardNumber = notification.Trim().Split(delimiterTwo, 2);

                                        // "cardselect_3" becomes OnOpponentSelectCard with 3, the
                                        // same 5-minus-index slot the sender computed.
                                        Messenger.Broadcast<int>("OnOpponentSelectCard", int.Parse(cardNumber[1]));
                                    }
                                    else if (notify.Contains("carduse_"))
                                    {
                                        char[] delimiterTwo = new char[] { '_' };
                                        string[] cardNumber = notification.Trim().Split(delimiterTwo, 2);

                                        Messenger.Broadcast<int>("OnOpponentUseCard", int.Parse(cardNumber[1]));
                                    }
                                    else if (notify.Contains("cardswap_"))
                                    {
                                        char[] delimiterTwo = new char[] { '_' };
                                        string[] cardNumber = notification.Trim().Split(delimiterTwo, 2);

                                        Messenger.Broadcast<int>("OnOpponentSwapCard", int.Parse(cardNumber[1]));
                                    }
                                    else if (notify.Contains("olbpe"))
                                    {
                                        char[] delimiterTwo = new char[] { '_' };
                                        string[] parameters = notification.Trim().Split(delimiterTwo, 2);

                                        // The carousel codes map to broadcasts: olbpe and olbre to
                                        // left press and release, orbpe and orbre to right press
                                        // and release.
                                        Messenger.Broadcast("OnOpponentPressLeftCarousel");
                                    }
                                    else if (notify.Contains("olbre"))
                                    {
                                        char[] delimiterTwo = new char[] { '_' };
                                        string[] parameters = notification.Trim().Split(delimiterTwo, 2);

                                        Messenger.Broadcast("OnOpponentReleaseLeftCarousel");
                                    }
                                    else if (notify.Contains("orbpe"))
                                    {
                                        char[] delimiterTwo = new char[] { '_' };
                                        string[] parameters = notification.Trim().Split(delimiterTwo, 2);

                                        Messenger.Broadcast("OnOpponentPressRightCarousel");
                                    }
                                    else if (notify.Contains("orbre"))
                                    {
                                        char[] delimiterTwo = new char[] { '_' };
                                        string[] parameters = notification.Trim().Split(delimiterTwo, 2);

                                        Messenger.Broadcast("OnOpponentReleaseRightCarousel");
                                    }
                                    else if (notify.Contains("carddeselectselect_"))
                                    {
                                        char[] delimiterTwo = new char[] { '_' };
                                        string[] parameters = notification.Trim().Split(delimiterTwo, 2);

                                        Messenger.Broadcast<int>("OnOpponentDeSelectCard", int.Parse(parameters[1]));
                                    }
                                    else if (notify.Contains("deselectextra"))
                                    {
                                        char[] delimiterTwo = new char[] { '_' };
                                        string[] parameters = notification.Trim().Split(delimiterTwo, 2);

                                        Messenger.Broadcast("OnOpponentDeSelectExtraCard");
                                    }
                                    else if (notify.Contains("deckextraselect"))
                                    {
                                        char[] delimiterTwo = new char[] { '_' };
                                        string[] parameters = notification.Trim().Split(delimiterTwo, 2);

                                        Messenger.Broadcast("OnShowOpponentExtraCardsPanel");
                                    }
                                    else if (notify.Contains("deckselect"))
                                    {
                                        char[] delimiterTwo = new char[] { '_' };
                                        string[] parameters = notification.Trim().Split(delimiterTwo, 2);

                                        Messenger.Broadcast("OnShowOpponentCardsPanel");
                                    }
                                    else if (notify == "timer_started")
                                    {
                                        Messenger.Broadcast("OnOpponentTurnStarted");
                                    }
                                    else if (notify == "submit")
                                    {
                                        Messenger.Broadcast("OnOpponentSubmitingTurn");
                                    }
                                }
                            }
                            break;
                        case "friend": 
                         
                            // Friend updates are wrapped in a PreferencesResponse and passed to
                            // SM_OnFriends.
                            response = new PreferencesResponse(mlht_msg);

                            NetworkController.Instance.SendMessage("SM_OnFriends", response);
                            break;
                        case "shop":
                        {
                            ShopResponse shopResponse = new ShopResponse(mlht_msg);

                            Messenger.Broadcast<ShopResponse>("OnFacebookPurchaseFinished", shopResponse);
                        }
                        break;
                        default:
                            // Unknown command words are only logged.
                            DebugUtils.Log("Invalid input: " + messageBody);
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Any exception, from a body without a space to a bad number or a missing
                    // controller, is logged, and the loop carries on with the next message.
                    DebugUtils.LogError(e.Message);
                }
            }
                
            // Waits one frame between checks of the queue.
            yield return null;
        }
    }
    
    /// <summary>
    /// Subscribed when the connection is built, but takes no action; the roster handlers below are
    /// the same.
    /// </summary>
    void xmppConn_OnPresence(object sender, Presence pres)
    {
    }
    
    void xmppConn_OnRosterItem(object sender, RosterItem ri)
    {
    }
    
    void xmppConn_OnRosterEnd(object sender)
    {
    }

    // Answers server pings so the connection stays open
    void xmppConn_OnIq(object sender, agsXMPP.protocol.client.IQ iq)
    {
        // Ignores IQs arriving after teardown or before authentication.
        if (xmppConn == null || !xmppConn.Authenticated || iq == null)
            return;

        if (iq.SelectSingleElement("ping") != null)
        {
            // The reply is a result IQ with the request's addresses swapped and its Id copied, so
            // the server can match it to the ping.
            agsXMPP.protocol.client.IQ answerIq = new agsXMPP.protocol.client.IQ(IqType.result, iq.To, iq.From);
            answerIq.Id = iq.Id;

            xmppConn.Send(answerIq);
        }
    }

    void OnApplicationQuit()
    {
        if (!WebSocketConfig.online)
            return;
        
        // Set before closing so that Update cannot start a new attempt during shutdown.
        ml_exit = true;
        close_xmpp_connection();
    }
}
