/*
 * Polls the server for chat messages and shows them as host or guest message prefabs inside a
 * scrolling table. In an online game without a websocket, a repeating IM_PingServer asks for a
 * ping. A ping reporting new messages either updates the unread count, when the chat is closed, or
 * calls GetLastMessage, when it is open. GetLastMessage stops the repeat, sends the static time
 * and sets a busy flag. IndexMessageSuccess then adds unseen messages, stores the returned time,
 * builds the prefabs and restarts pinging at the open or closed interval. The busy flag and
 * ChatMessageSender.isSending keep a ping and a fetch from overlapping.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// Читаем сообщения чата.
/// Обращаем внимание, что серверу отправляем time = 0. 
/// После того как сервер нам отдаст сообщения новые время time становится равной времени на сервере.
/// В дальнейшем time обновляется на время сервера.
/// </summary>
public class ChatMessageReader : MonoBehaviour {

	public int countMessagesToRead;
    /// <summary>
    /// Side of the last message built: -1 after a host prefab, 1 after a guest prefab, 0 before
    /// any. A second message on the same side hides its avatar.
    /// </summary>
    private int previouseMessageIsHost = 0;
    /// <summary>
    /// Set while a fetch is in flight; cleared by IndexMessageSuccess and IndexMessageFail, and
    /// blocks both new fetches and pings until then.
    /// </summary>
    private bool isChatMessageSenderWorking = false;

    public UITexture avatarHost;
    public UITexture avatarGuest;


	public static bool isActivChat = false;
	public GameObject containerForMessage;
	public GameObject hostMessagePrefab;
	public GameObject guestMessagePrefab;
	public GameObject noMessages;

	/// <value><c>true</c> if this instance is opened chat; otherwise, <c>false</c>.</value>
	public static bool IsOpenedChat{
			get {return ChatMessageReader.isOpenedChat;}
	}
	
	public bool IsActiv{
		get{return isActiv;}
		// The static isOpenedChat is written on every set, but the collider and isActivChat change
		// only when the value actually differs from the current one.
		set {
			ChatMessageReader.isOpenedChat = value;
			if (value!=isActiv) {
				isActiv = value;
				isActivChat = value;
				if (isActiv) {
					colliderForChat.GetComponent<BoxCollider>().enabled = true;
				}
				else 
				{
					colliderForChat.GetComponent<BoxCollider>().enabled = false;
				}
			}
		}
	}
	
	
	public GameObject colliderForChat;
	private UITablePositioned tablePosition;
    private bool isNewMessageSinceLastClose;

    private static bool isOpenedChat = false;
    bool isActiv = false;

	/// <summary>
	/// Every message accepted so far, used to drop duplicates by uid; listNewMessages holds only
	/// those not yet turned into prefabs.
	/// </summary>
	private List<IndexResponse.mas> listAllMesagges = new List<IndexResponse.mas>();
    private List<IndexResponse.mas> listNewMessages = new List<IndexResponse.mas>();
	
	/// <summary>
	/// Серверное время.
	/// </summary>
	public static int time = 0;
	
    #region Запускаем пинг сервера
    void Awake() {
        if (GameController.IsOnlineGame() && !NetworkController.Instance.IsWSAvailable) {
            // The first ping comes after one full interval; Start sends an immediate one.
            InvokeRepeating("IM_PingServer", GameSettings.instance.chatPingTimeWhenNotActivChatSec, GameSettings.instance.chatPingTimeWhenNotActivChatSec);
        }

    }
    #endregion
	// Use this for initialization
	void Start () {
		
			IM_PingServer();		
			tablePosition = containerForMessage.GetComponent<UITablePositioned>();
		// Each table reposition scrolls to the bottom, so newly added messages stay in view.
		tablePosition.onReposition = MoveToBottomMessage;
	}
    #region подписка на сообщения о чате
    void OnEnable(){
        Messenger.AddListener<IndexResponse>("OnIndexMessage", IndexMessageSuccess);
        Messenger.AddListener<PingResponse>("OnPingMessage", PingSuccess);
		Messenger.AddListener("IndexMessageFail", IndexMessageFail);

    }


	void OnDisable(){
		// Resetting the shared time to 0 means the next request after re-enabling sends 0 again,
		// as the class summary describes.
		ChatMessageReader.time = 0;
        Messenger.RemoveListener<IndexResponse>("OnIndexMessage", IndexMessageSuccess);
        Messenger.RemoveListener<PingResponse>("OnPingMessage", PingSuccess);
		Messenger.RemoveListener("IndexMessageFail", IndexMessageFail);

	}
    #endregion
	/// <summary>
	/// Обновить список сообщений в чате (вызывается из UILabel)
	/// </summary>
	private void OnClick(){
        GetLastMessage("const_UpdatingMessages");
	}
	
	public void HideChatMessageReader() {
			IsActiv = false;

     

        if (GameController.IsOnlineGame() && !NetworkController.Instance.IsWSAvailable) {
            // Cancelling first leaves a single repeating ping running at the closed-chat interval.
            CancelInvoke("IM_PingServer");
            InvokeRepeating("IM_PingServer", GameSettings.instance.chatPingTimeWhenNotActivChatSec, GameSettings.instance.chatPingTimeWhenNotActivChatSec);
        }
	}


	#region Принятие списка сообщений

    /// <summary>
    /// После получения списка новых сообщений отсылаем сообщение. В нем не передаем time, так как уже должны знать какую информацию мы получили.
    /// </summary>
    /// <param name="response">Response.</param>
	private void IndexMessageSuccess (IndexResponse response)
    {

        if (NetworkController.Instance.Current != null)
        {
            // Responses whose g differs from the current game's gameId are ignored, as is every
            // response when there is no current game.
            if (response.g != NetworkController.Instance.Current.gameId) {
				return;
			}
		}
		else
		{
			return;
		}

		foreach (IndexResponse.mas s in response.messages) {

            // Dedupes by uid, so messages already received in earlier responses are neither stored
            // nor shown twice.
            if (listAllMesagges.Find(item => item.uid == s.uid) == null)
            {

				listAllMesagges.Add(s);
                listNewMessages.Add(s);
				}
		}
	

        if (NetworkController.Instance.IsWSAvailable)
        {
            // With a websocket and the chat closed, each response raises the unread count by one
            // and returns early. The new messages stay in listNewMessages, and time is not
            // updated, until the chat is open.
            if (!IsActiv)
            {
                countMessagesToRead++;
                Messenger.Broadcast<int>("OnReadMessages", countMessagesToRead);
                isNewMessageSinceLastClose = true;
                isChatMessageSenderWorking = false;
                return;
            }
            if (isNewMessageSinceLastClose)
            {
                // The messages held while the chat was closed are reversed once before they are
                // shown.
                listNewMessages.Reverse();
                isNewMessageSinceLastClose = false;
            }
        }

		ChatMessageReader.time = response.t;
		
		#region Сообщения выводим не на главном экранчике
        if (listAllMesagges.Count > 0)
        {
            noMessages.SetActive(false);
		}
		else
		{
            noMessages.SetActive(true);
		}

        if (listNewMessages.Count > 0)
        {
            // Builds prefabs from the last entry down to the first, and this order decides which
            // consecutive messages hide their avatar.
            for (int i = listNewMessages.Count - 1; i >= 0; i--)
            {

                string nickhost = NetworkController.Instance.Current.name;
				string nickguest = PlayerPrefsExt.GetString("username");
                GameObject prefabMessage;
                // The prefab is chosen by comparing rc with the current userId. The mapping is
                // mirrored by isFirstPlayer: when not first, a match gives the host prefab; when
                // first, a mismatch does.
                if (!NetworkController.Instance.currentGame.isFirstPlayer)
                {
                    if (NetworkController.Instance.Current.userId == listNewMessages[i].rc)
                    {
						prefabMessage = Instantiate(hostMessagePrefab) as GameObject;
						prefabMessage.transform.parent = containerForMessage.transform;


                        var avatarCoPlayerHost = prefabMessage.GetComponent<MessagePrefabsController>().avatar.GetComponentInChildren<UITexture>();
						
						
                        avatarCoPlayerHost.mainTexture = avatarHost.mainTexture;

                        #region аватар соперника

						// A missing material is replaced with a new one on the same shader, so the
						// team-colour call below has a target.
						if (avatarCoPlayerHost.material == null) //If material is Null, then create new material. it's need for Editor
						{
							Material tempMaterial = new Material(avatarCoPlayerHost.shader);
							tempMaterial.mainTexture = avatarCoPlayerHost.mainTexture;
							avatarCoPlayerHost.material = tempMaterial;
						}
						avatarCoPlayerHost.material.SetColor("_TeamColor", avatarHost.material.GetColor("_TeamColor"));

						// Two host-side messages in a row show the avatar only on the first.
						if (previouseMessageIsHost == -1) {
							prefabMessage.GetComponent<MessagePrefabsController>().avatar.SetActive(false);
						}
						previouseMessageIsHost = -1;

						#endregion
						#region Имя хоста

						prefabMessage.GetComponent<MessagePrefabsController>().Nick = nickhost + " - ";

						#endregion
					}
                    else
                    {
						prefabMessage = Instantiate(guestMessagePrefab) as GameObject;
						prefabMessage.transform.parent = containerForMessage.transform;
                        var avatarGuests = prefabMessage.GetComponent<MessagePrefabsController>().avatar.GetComponentInChildren<UITexture>();
						
                        
						avatarGuests.mainTexture = avatarGuest.material.mainTexture;

						if (avatarGuests.material == null) //If material is Null, then create new material. it's need for Editor
						{
							Material tempMaterial = new Material(avatarGuests.shader);
							tempMaterial.mainTexture = avatarGuests.mainTexture;
							avatarGuests.material = tempMaterial;
						}
						avatarGuests.material.SetColor("_TeamColor", avatarGuest.material.GetColor("_TeamColor"));
						
						if (previouseMessageIsHost == 1) {
							prefabMessage.GetComponent<MessagePrefabsController>().avatar.SetActive(false);
						}
						previouseMessageIsHost = 1;
						
						#region Имя гостя
						
						prefabMessage.GetComponent<MessagePrefabsController>().Nick = nickguest + " - ";
						
						#endregion

					}
				}
                else
                {
                    if (NetworkController.Instance.Current.userId != listNewMessages[i].rc)
                    {
						prefabMessage = Instantiate(hostMessagePrefab) as GameObject;
						prefabMessage.transform.parent = containerForMessage.transform;
                        var avatarCoPlayerHost = prefabMessage.GetComponent<MessagePrefabsController>().avatar.GetComponentInChildren<UITexture>();
						
						avatarCoPlayerHost.mainTexture = avatarHost.material.mainTexture;

						if (avatarCoPlayerHost.material == null) //If material is Null, then create new material. it's need for Editor
						{
							Material tempMaterial = new Material(avatarCoPlayerHost.shader);
							tempMaterial.mainTexture = avatarCoPlayerHost.mainTexture;
							avatarCoPlayerHost.material = tempMaterial;
						}
						avatarCoPlayerHost.material.SetColor("_TeamColor", avatarHost.material.GetColor("_TeamColor"));
						
						if (previouseMessageIsHost == -1) {
							prefabMessage.GetComponent<MessagePrefabsController>().avatar.SetActive(false);
						}
						previouseMessageIsHost = -1;
						
						#region Имя хоста
						
						// On the first-player branch, the host prefab shows the local username and
						// the guest prefab below shows the current game's name.
						prefabMessage.GetComponent<MessagePrefabsController>().Nick = nickguest + " - ";

						#endregion
					}
                    else
                    {
						prefabMessage = Instantiate(guestMessagePrefab) as GameObject;
						prefabMessage.transform.parent = containerForMessage.transform;
                        var avatarGuests = prefabMessage.GetComponent<MessagePrefabsController>().avatar.GetComponentInChildren<UITexture>();
						
                        avatarGuests.mainTexture = avatarGuest.material.mainTexture;

						if (avatarGuests.material == null) //If material is Null, then create new material. it's need for Editor
						{
							Material tempMaterial = new Material(avatarGuests.shader);
							tempMaterial.mainTexture = avatarGuests.mainTexture;
							avatarGuests.material = tempMaterial;
						}
						avatarGuests.material.SetColor("_TeamColor", avatarGuest.material.GetColor("_TeamColor"));
						
						if (previouseMessageIsHost == 1) {
							prefabMessage.GetComponent<MessagePrefabsController>().avatar.SetActive(false);
						}
						previouseMessageIsHost = 1;
						
						#region Имя гостя
						
						prefabMessage.GetComponent<MessagePrefabsController>().Nick = nickhost + " - ";

						#endregion
					}
				}



				// Prefixing the uid makes each instantiated message's name distinct.
				prefabMessage.name = listNewMessages[i].uid.ToString() + prefabMessage.name;
				prefabMessage.GetComponent<MessagePrefabsController>().TextMessage  = listNewMessages[i].l;
				prefabMessage.GetComponent<MessagePrefabsController>().TimeMessage = listNewMessages[i].expires;
				prefabMessage.transform.localPosition = Vector3.zero;
				if (tablePosition != null) {

					tablePosition.repositionNow = true;
					}

			}
		}

		
		#endregion

        // Restarts the repeat that GetLastMessage cancelled, choosing the interval by whether the
        // chat is open.
        if (GameController.IsOnlineGame() && !NetworkController.Instance.IsWSAvailable) {
			if (IsActiv) {
                InvokeRepeating("IM_PingServer", GameSettings.instance.chatPingTimeWhenActivChatSec, GameSettings.instance.chatPingTimeWhenActivChatSec);
			}
			else {
                InvokeRepeating("IM_PingServer", GameSettings.instance.chatPingTimeWhenNotActivChatSec, GameSettings.instance.chatPingTimeWhenNotActivChatSec);
			}
		}
		isChatMessageSenderWorking = false;
        // Clearing here means each message is built once; the early websocket return skips this,
        // so those messages carry over.
        listNewMessages.Clear();
		
		}

	/// <summary>
	/// Перемещаем панельку вниз
	/// </summary>
	private void MoveToBottomMessage(){
		// Expects the message container's parent to hold the UIScrollView.
		UIScrollView compoScrollView = containerForMessage.transform.parent.gameObject.GetComponent<UIScrollView>();
		compoScrollView.UpdateScrollbars(true);
        if (compoScrollView.shouldMoveVertically)
        {
            // Moves only when the content is taller than the view; 1 is the scroll bar's end
            // value.
            compoScrollView.verticalScrollBar.value = 1;
        }
	}

	#endregion 


    #region Проверка на наличие новых сообщений

	private void PingSuccess (PingResponse response)
    {

        if (NetworkController.Instance.Current != null)
        {
            // Compares the first ping entry's g with the current gameId; an empty list skips the
            // check.
            if (response.ping.Length > 0 && Convert.ToInt32(response.ping[0].g) != NetworkController.Instance.Current.gameId)
            {
				return;
			} 
		}
		else 
		{
		return;
		}

		if(response.ping.Length>0){
			// With a positive n, a closed chat takes n as its unread count, while an open chat
			// fetches the messages right away.
			if(response.ping[0].n>0){
						if (!isActiv) {
						countMessagesToRead = response.ping[0].n;
						Messenger.Broadcast<int>("OnReadMessages", countMessagesToRead);
				}
				if (isActiv) {	
					GetLastMessage();
				}
			}
		}
		else {
			// An empty ping list clears the unread count.
			countMessagesToRead = 0;
			Messenger.Broadcast<int>("OnReadMessages", countMessagesToRead);
		}
	}
				

	/// <summary>
	/// Обратиться к методу 
	/// </summary>
    public void GetLastMessage()
    {
        // Sends no blocker message.
        GetLastMessage(string.Empty);
    }

    public void GetLastMessage(string message)
    {
        // Skipped in offline games, while the sender is sending, or while a fetch is in flight.
        if (GameController.IsOnlineGame() && !ChatMessageSender.isSending && !isChatMessageSenderWorking)
        {
            isChatMessageSenderWorking = true;
            CancelInvoke("IM_PingServer");
            // The unread count is cleared as soon as a fetch starts, before any reply arrives.
            countMessagesToRead = 0;
            Messenger.Broadcast<int>("OnReadMessages", countMessagesToRead);
            Request request = NetworkController.Instance.CreateAuthenticatedRequest(); 
            request.blockerMessage = message;
            // Sends the last server time stored by IndexMessageSuccess, or 0 after OnDisable.
            request.SetField("time", time);
            NetworkController.Instance.GenericRequest(request);
        }
    }

	void IM_PingServer(){
        if (!ChatMessageSender.isSending && !isChatMessageSenderWorking) {
			NetworkController.Instance.GenericPing();
		}
	}

	private void IndexMessageFail(){
		// Only clears the busy flag; the repeating ping that GetLastMessage cancelled is not
		// restarted here.
		isChatMessageSenderWorking = false;
	}
	#endregion 

}
