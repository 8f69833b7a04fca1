/*
 * Plays the HUD's replay and turn-change animations as a chain of steps. Each Show*Animation entry
 * point clears the shared static replayAnimationQueue, fills it with step methods and starts the
 * chain through SM_OnReplayAnimation. Each step is given the message "SM_OnReplayAnimation" and
 * sends it back to this GameObject when it finishes, through an iTween oncomplete or SendMessage,
 * which runs the next step. IsReplayAnimationPlaying stays true until the queue empties. The file
 * also deals and slides the opponent's Blitz hand and extra-card carousel, and animates an
 * opponent card being played.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;
using Audio;

public partial class HUD : MonoBehaviour
{
	// Replay animation

	public static void ShowReplayAnimation()
	{
		// Every entry point needs the static HUD instance, because the queued steps are its
		// instance methods.
		if (instance == null)
			return;
		IsReplayAnimationPlaying = true;
		// Clearing first stops a restarted sequence from running steps left over from an earlier
		// one.
		replayAnimationQueue.Clear();
		replayAnimationQueue.Enqueue(instance.SM_LabelShowAnimation);
		// Challenge and Tutorial games skip the turn banner, so they only show the label steps.
		if (GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial)
			replayAnimationQueue.Enqueue(instance.SM_OpponentHandAnimation);
		replayAnimationQueue.Enqueue(instance.SM_PlayerLabelShowAnimation);
		instance.SM_OnReplayAnimation();
	}

	public static void ShowRealTimeReplayAnimation()
	{
		if (instance == null)
			return;
		IsReplayAnimationPlaying = true;
		replayAnimationQueue.Clear();
		// The sequence is to slide the label down, deactivate it, redeal the Blitz hand when
		// needed, optionally show the turn banner, and then show the label again.
		replayAnimationQueue.Enqueue(instance.DealOpponentCardBlitzGame);
		replayAnimationQueue.Enqueue(instance.SM_PlayerLabelHideAnimation);
		if (GameController.IsOnlineGame() == true && GameController.onlineGameMode == OnlineGameMode.Blitz)
		{
			replayAnimationQueue.Enqueue(instance.ShowAnimationBlitzGame);
			// The turn banner is queued only when initDeck2 is zero and a real-time replay is
			// running.
			if (NetworkController.Instance.currentGame.initDeck2 == 0 && GameController.Instance.IsRealTimeReplaying)
				replayAnimationQueue.Enqueue(instance.SM_OpponentHandAnimation);
		}
		replayAnimationQueue.Enqueue(instance.SM_PlayerLabelShowAnimation);
		instance.SM_OnReplayAnimation();
	}

	/// <summary>
	/// In Blitz online games this queues only the turn banner. In other modes the queue stays
	/// empty, so SM_OnReplayAnimation just clears the playing flag.
	/// </summary>
	public static void ShowTurnFinishedReplayAnimation()
	{
		if (instance == null)
			return;
		IsReplayAnimationPlaying = true;
		replayAnimationQueue.Clear();
		if (GameController.IsOnlineGame() == true && GameController.onlineGameMode == OnlineGameMode.Blitz)
			replayAnimationQueue.Enqueue(instance.SM_OpponentHandAnimation);
		instance.SM_OnReplayAnimation();
	}

	/// <summary>
	/// This is true from when a Show*Animation call starts until SM_OnReplayAnimation finds the
	/// queue empty.
	/// </summary>
	public static bool IsReplayAnimationPlaying
	{
		get;
		private set;
	}

	/// <summary>
	/// This is the chain's driver. It runs once at the start and again each time a step sends the
	/// "SM_OnReplayAnimation" message. Each call runs at most one step, so a step that never sends
	/// its message stalls the sequence.
	/// </summary>
	void SM_OnReplayAnimation()
	{
		// The turn banner from an earlier step is removed only here, when the next step begins.
		if (replayTurnBanner != null)
		{
			Destroy(replayTurnBanner);
			IgnoreSkip = false;
		}
		if (replayAnimationQueue.Count > 0)
			replayAnimationQueue.Dequeue()("SM_OnReplayAnimation");
		else
			IsReplayAnimationPlaying = false;
	}

	/// <summary>
	/// This step has no animation, so it forwards the message right away. DontRequireReceiver
	/// avoids an error when no component handles it.
	/// </summary>
	public void SM_PlayerLabelHideAnimation(string message)
	{
		playerLabel.SetActive(false);
		gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The popup calls the callback through Finished when it ends.
	/// </summary>
	public void SM_ShowCardSwapped(Callback callback)
	{
		GameObject swappedPopup = (GameObject)Instantiate(cardSwappedPopupPrefab);
		cardSwappedController = swappedPopup.GetComponent<CardSwappedController>();
		cardSwappedController.Finished = callback;
		SoundManager.instance.Play(new Sound(opponentUseCardSound));
	}

	public void HideCardSwapped()
	{
		if (cardSwappedController != null)
			cardSwappedController.SelfDestroy();
	}

	/// <summary>
	/// This uses the same cardSwappedController field as SM_ShowCardSwapped, so HideCardSwapped and
	/// HideCardExtraUsing both act on whichever popup was opened last.
	/// </summary>
	public void SM_ShowCardExtraUsing(Callback callback, string texturePath, string description)
	{
		GameObject swappedPopup = (GameObject)Instantiate(cardExtraUsingPopupPrefab);
		cardSwappedController = swappedPopup.GetComponent<CardSwappedController>();
		cardSwappedController.UseSpecialInfo = true;
		cardSwappedController.PathTexture = texturePath;
		cardSwappedController.DescriptionKey = description;
		cardSwappedController.Finished = callback;
		SoundManager.instance.Play(new Sound(opponentUseCardSound));
	}

	public void HideCardExtraUsing()
	{
		if (cardSwappedController != null)
			cardSwappedController.SelfDestroy();
	}

	/// <summary>
	/// The hand and extra panels slide away before DealOpponentCards rebuilds the cards, and
	/// DealOpponentCards then carries the message onward.
	/// </summary>
	void ShowAnimationBlitzGame(string message)
	{
		HideOpponentHand();
		HideOpponentExtra();
		DealOpponentCards(message);
	}

	/// <summary>
	/// Arabic-language settings or devices use the right extra button instead of the sliding
	/// banner. The coroutine is given the message so the chain can continue.
	/// </summary>
	void SM_OpponentHandAnimation(string message)
	{
		if (GameSettings.instance.Language() == "ar" || GameSettings.instance.IsArabicDevice())
		{
			SetSpriteRightButtonExtra("const_TurnReplay", false);
			StartCoroutine(RightExtraButtonFire(message));
			return;
		}


		// The banner prefab comes from the current team's config. Its number shows the turn
		// counted from one, so a CurrentTurnNumber of 0 displays "1".
		TeamConfig config = TeamsConfig.Instance.GetTeamByUID(TeamHelper.GetTeamId(GameController.Instance.CurrentTeam));
		replayTurnBanner = (GameObject)Instantiate(config.gameAreaLabelPrefab);
		UILabel labelNumber = replayTurnBanner.transform.Find("LabelNumber").gameObject.GetComponent<UILabel>();
		labelNumber.text = (GameController.Instance.CurrentTurnNumber() + 1).ToString();

		Camera camera = NGUITools.FindCameraForLayer(replayTurnBanner.layer);
		// Half the banner's width is added past each screen edge so the banner starts and ends
		// fully off screen.
		float offsetx = NGUIMath.CalculateAbsoluteWidgetBounds(replayTurnBanner.transform).size.x / 2;

		Vector3 _leftPoint = camera.ScreenToWorldPoint(new Vector3(-offsetx, 0, camera.nearClipPlane + 50));
		Vector3 _rightPoint = camera.ScreenToWorldPoint(new Vector3(camera.pixelWidth + offsetx, 0, camera.nearClipPlane + 50));

		if (gongSound != null) SoundManager.instance.Play(new Sound(gongSound));

		// First tween: after 0.2s the banner moves to world x 0 in 0.3s. The second tween waits
		// 1.5s, leaves to the right in 0.15s and then fires the chain message.
		replayTurnBanner.transform.position = _leftPoint;
		Hashtable param = new Hashtable();
		param.Add("delay", 0.2f);
		param.Add("x", 0);
		param.Add("easetype", iTween.EaseType.easeOutBack);
		param.Add("time", 0.3f);
		iTween.MoveTo(replayTurnBanner, param);

		param = new Hashtable();
		param.Add("x", _rightPoint.x);
		param.Add("delay", 1.5f);
		param.Add("easetype", iTween.EaseType.easeOutQuad);
		if (!string.IsNullOrEmpty(message))
		{
			param.Add("oncomplete", message);
			param.Add("oncompletetarget", this.gameObject);
		}
		param.Add("time", 0.15f);
		iTween.MoveTo(replayTurnBanner, param);
	}

	/// <summary>
	/// This slides the player label down by its own height in 0.2s and continues the chain when
	/// that finishes.
	/// </summary>
	void DealOpponentCardBlitzGame(string message)
	{
		Hashtable param = new Hashtable();
		param.Add("y", playerLabel.transform.position.y - NGUIMath.CalculateAbsoluteWidgetBounds(playerLabel.transform).size.y);
		param.Add("easetype", iTween.EaseType.easeOutQuint);
		param.Add("time", 0.2f);
		if (!string.IsNullOrEmpty(message))
		{
			param.Add("oncomplete", message);
			param.Add("oncompletetarget", this.gameObject);
		}
		iTween.MoveTo(playerLabel, param);

		// When the label is inactive or no iTween component is found on it after MoveTo, no
		// oncomplete will come, so the message is sent directly to keep the queue moving.
		if (!playerLabel.activeInHierarchy || playerLabel.GetComponent<iTween>() == null)
			gameObject.SendMessage(message);
	}

	/// <summary>
	/// This sets the label's text, avatar and team tint for whoever's turn it is, then slides it
	/// into view.
	/// </summary>
	void SM_PlayerLabelShowAnimation(string message)
	{

		if (!playerLabel.activeInHierarchy)
			playerLabel.SetActive(true);

		UILabel playerLabel_label = playerLabel.transform.GetComponentInChildren<UILabel>();
		UITexture playerLabel_texture = playerLabel.GetComponentInChildren<UITexture>();

		if (GameController.IsOnlineGame() == true)
		{
			if (GameController.Instance.CurrentTeam == GameController.Instance.OwnTeam)
			{
				playerLabel_label.text = Localization.Get("const_YourTurn");
				playerLabel_texture.mainTexture = AvatarsConfig.instance.GetDefaultAvatar().SpriteLoader;

				// SetColor needs a material, so one is built from the texture's shader when none
				// is assigned. The same step is repeated in each branch.
				if (playerLabel_texture.material == null)
				{
					Material mat = new Material(playerLabel_texture.shader);
					mat.mainTexture = playerLabel_texture.mainTexture;
					playerLabel_texture.material = mat;
				}
				playerLabel_texture.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(GameController.Instance.OwnTeam));
			}
			else
			{
				playerLabel_label.text = string.Format(Localization.Get("const_SomeoneTurn"), NetworkController.Instance.Current.name);
				playerLabel_texture.mainTexture = AvatarsConfig.instance.GetAvatarByUID(NetworkController.Instance.Current.toPlayer.avatarId).SpriteLoader;

				Color teamPlayerColor = TeamColorsConfig.Instance.GetTeamColorByUID(NetworkController.Instance.Current.team);
				// A team value of 0 falls back to the current team's colour instead of the colours
				// config.
				if (NetworkController.Instance.Current.team == 0)
					teamPlayerColor = TeamHelper.GetTeamColor(GameController.Instance.CurrentTeam);

				if (playerLabel_texture.material == null)
				{
					Material mat = new Material(playerLabel_texture.shader);
					mat.mainTexture = playerLabel_texture.mainTexture;
					playerLabel_texture.material = mat;
				}
				playerLabel_texture.material.SetColor("_TeamColor", teamPlayerColor);
			}
			// A null message deals the cards without sending anything back, so this label step
			// alone advances the chain.
			if (GameController.onlineGameMode == OnlineGameMode.Blitz && GameController.Instance.IsRealTimeReplaying)
			{
				DealOpponentCards(null);
			}
		}
		else if (GameController.gameMode == GameMode.HotSeat)
		{
			if (GameController.Instance.CurrentTeam == Team.TEAM_2)
				playerLabel_label.text = string.Format(Localization.Get("const_SomeoneTurn"), HotSeatController.Instance.currentHotSeatData.opponentName);
			else if (GameController.Instance.CurrentTeam == Team.TEAM_1)
				playerLabel_label.text = string.Format(Localization.Get("const_SomeoneTurn"), HotSeatController.Instance.currentHotSeatData.gameName);

			playerLabel_texture.mainTexture = AvatarsConfig.instance.GetDefaultAvatar().SpriteLoader;
			if (playerLabel_texture.material == null)
			{
				Material mat = new Material(playerLabel_texture.shader);
				mat.mainTexture = playerLabel_texture.mainTexture;
				playerLabel_texture.material = mat;
			}

			if (GameController.Instance.CurrentTeam == Team.TEAM_2)
				playerLabel_texture.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_2));
			else if (GameController.Instance.CurrentTeam == Team.TEAM_1)
				playerLabel_texture.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));

		}
		else if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
		{
			playerLabel_label.text = string.Format(Localization.Get("const_SomeoneTurn"), Localization.Get("const_Enemy"));
			// The opponent's avatar is used only when gameData2 exists and its UID is not -1.
			// Otherwise the default avatar is shown.
			playerLabel_texture.mainTexture = (GameController.Instance.gameData2 != null && GameController.Instance.gameData2.opponentAvatarUID != -1) ?
			                                       AvatarsConfig.instance.GetAvatarByUID(GameController.Instance.gameData2.opponentAvatarUID).SpriteLoader :
					AvatarsConfig.instance.GetDefaultAvatar().SpriteLoader;

			if (playerLabel_texture.material == null)
			{
				Material mat = new Material(playerLabel_texture.shader);
				mat.mainTexture = playerLabel_texture.mainTexture;
				playerLabel_texture.material = mat;
			}
			playerLabel_texture.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_2));
		}

		Camera camera = NGUITools.FindCameraForLayer(playerLabel.layer);
		
		// The label is placed at the horizontal centre of screen row y = 0 and then tweened to
		// local x 0, rising by its own height.
		Vector3 _topCenterPoint = camera.ScreenToWorldPoint(new Vector3(camera.pixelWidth * 0.5f, 0, camera.nearClipPlane + 50));

		playerLabel.transform.position = _topCenterPoint;
		Hashtable param = new Hashtable();
		param.Add("delay", 0.1f);
		param.Add("x", 0);
		param.Add("isLocal", true);
		param.Add("y", playerLabel.transform.localPosition.y + NGUIMath.CalculateAbsoluteWidgetBounds(playerLabel.transform).size.y);
		param.Add("easetype", iTween.EaseType.easeOutQuint);
		param.Add("time", 0.2f);
		if (!string.IsNullOrEmpty(message))
		{
			param.Add("oncomplete", message);
			param.Add("oncompletetarget", this.gameObject);
		}
		iTween.MoveTo(playerLabel, param);
	}

	/// <summary>
	/// This rebuilds the opponent's Blitz hand and extra carousel as face-down cards. It then
	/// slides the hand in, or passes the message on if a panel is already shown.
	/// </summary>
	void DealOpponentCards(string message)
	{
		foreach (Transform tr in opponentHandSlots)
		{
			if (tr.childCount > 0)
				Destroy(tr.GetChild(0).gameObject);
		}

		// Cards fill the rightmost slots. For example, 4 Blitz cards in hand gives index 2, so
		// slots 2 to 5 receive backs. The code expects opponentHandSlots to have at least six
		// entries.
		int index = 6 - GameController.Instance.CurrentDeck.GetBlitzCardsInHand().Count;
		TeamConfig opponentTeam = TeamsConfig.Instance.GetTeamByUID(TeamHelper.GetTeamId(GameController.Instance.CurrentTeam));

		for (int i = index; i < 6; ++i)
		{
			GameObject go = NGUITools.AddChild(opponentHandSlots[i].gameObject, cardBackPrefab);
			go.GetComponentInChildren<UISprite>().spriteName = opponentTeam.cardTypeSprite;

			UITexture back = go.GetComponentInChildren<UITexture>();
			ResourcesHelper.LoadImageAtURL(back, opponentTeam.TeamCardBackName);
			// The back texture stays hidden until UseOpponentExtraCardAnimation reveals it when
			// the card is played.
			back.gameObject.SetActive(false);
		}

		opponentExtraCarousel.ClearCarousel();

		// One card back is added for each extra card whose state is not IN_HAND.
		for (int i = 0; i < GameController.Instance.CurrentDeck.GetExtraCardsInHand().FindAll(
			s => s.GetCardState() != Card.CardState.IN_HAND).Count; ++i)
		{
			GameObject go2 = (Instantiate(cardBackPrefab) as GameObject);
			go2.GetComponentInChildren<UISprite>().spriteName = "extra-120x160";

			UITexture back2 = go2.GetComponentInChildren<UITexture>();
			ResourcesHelper.LoadImageAtURL(back2, "HUD/Cards/CardsBack/extra_back");
			back2.gameObject.SetActive(false);

			opponentExtraCarousel.LoadCard(go2);
		}
		opponentExtraCarousel.DispalyCardList();
		
				UpdateButtonState();


		// The message is sent only when non-null, because calls from SM_PlayerLabelShowAnimation
		// pass null.
		if (!opponentHandShown && !opponentExtraShown)
			ShowOpponentHand(message);
		else
		if (!string.IsNullOrEmpty(message))
			gameObject.SendMessage(message);
	}

	/// <summary>
	/// This sets opponentHandShown, hides the extra panel and slides the hand to slotsObjectLocalY
	/// in 0.3s, firing the message on completion.
	/// </summary>
	void ShowOpponentHand(string message)
	{
		opponentHandShown = true;
		HideOpponentExtra();
		Hashtable param = new Hashtable();
		param.Add("isLocal", true);
		param.Add("y", slotsObjectLocalY);
		param.Add("easetype", iTween.EaseType.easeOutBack);
		param.Add("time", 0.3f);
		if (!string.IsNullOrEmpty(message))
		{
			param.Add("oncomplete", message);
			param.Add("oncompletetarget", this.gameObject);
		}
		iTween.MoveTo(opponentHandBlitz, param);
	}

	void HideOpponentHand()
	{
		// When a tween is still present on the hand panel, the replay queue is advanced
		// immediately, before the new slide-out starts.
		if (opponentHandBlitz.GetComponent<iTween>() != null)
			instance.SM_OnReplayAnimation();

		opponentHandShown = false;
		Hashtable param = new Hashtable();
		param.Add("isLocal", true);
		// The hidden hand sits 200 local units below its shown position.
		param.Add("y", slotsObjectLocalY - 200);
		param.Add("easetype", iTween.EaseType.easeOutBack);
		param.Add("time", 0.3f);

		iTween.MoveTo(opponentHandBlitz, param);
	}

	/// <summary>
	/// The hand and the extra panel are kept mutually exclusive. Showing the extra panel hides the
	/// hand, and ShowOpponentHand hides the extra panel.
	/// </summary>
	void ShowOpponentExtra()
	{
		opponentExtraShown = true;
		HideOpponentHand();
		TweenPosition.Begin(opponentExtraCardsPanel, 0.3f, new Vector3(opponentExtraCardsPanel.transform.localPosition.x, 462, 0));
		opponentExtraCardsPanel.GetComponent<TweenPosition>().method = UITweener.Method.EaseOut;
	}

	void HideOpponentExtra()
	{
		opponentExtraShown = false;
		// The extra panel moves between local y 462 when shown and -462 when hidden, keeping its
		// x.
		TweenPosition.Begin(opponentExtraCardsPanel, 0.3f, new Vector3(opponentExtraCardsPanel.transform.localPosition.x, -462, 0));
		opponentExtraCardsPanel.GetComponent<TweenPosition>().method = UITweener.Method.EaseOut;
	}

	/// <summary>
	/// This lifts the selected opponent card by 50 units. Any previously selected card is lowered
	/// first, and the hand is brought back if the extra panel was showing.
	/// </summary>
	void UpdateUISelectedCell(int index)
	{
		if (opponentExtraShown)
			ShowOpponentHand(null);

		if (availableOpponentHandSlotIndex != -1)
			DeselectCard(availableOpponentHandSlotIndex);

		availableOpponentHandSlotIndex = index;

		if (opponentHandSlots[index].childCount > 0)
		{
			SoundManager.instance.Play(new Sound(opponentSelectCardSound));
			TweenPosition.Begin(opponentHandSlots[index].GetChild(0).gameObject, 0.05f, new Vector3(0, 50, 0));
		}
	}

	/// <summary>
	/// This clears the selection without a sound, while DeselectExtraCard plays
	/// opponentDeselectCardSound.
	/// </summary>
	void DeselectCard(int index)
	{
		availableOpponentHandSlotIndex = -1;
		if (opponentHandSlots[index].childCount > 0)
			TweenPosition.Begin(opponentHandSlots[index].GetChild(0).gameObject, 0.05f, Vector3.zero);
	}

	void DeselectExtraCard(int index)
	{
		availableOpponentHandSlotIndex = -1;
		if (opponentHandSlots[index].childCount > 0)
		{
			SoundManager.instance.Play(new Sound(opponentDeselectCardSound));
			TweenPosition.Begin(opponentHandSlots[index].GetChild(0).gameObject, 0.05f, Vector3.zero);
		}
	}

	/// <summary>
	/// The carousel's left card is lowered, and a clone of it is animated as the played extra card,
	/// so the carousel keeps its own object.
	/// </summary>
	void DeselectOpponentUsingCard()
	{
		TweenPosition.Begin(opponentExtraCarousel.FindLeftCard().gameObject, 0.05f, Vector3.zero);
		StartCoroutine(UseOpponentExtraCardAnimation(GameObject.Instantiate(opponentExtraCarousel.FindLeftCard().gameObject) as GameObject, true));
	}

	void EnqueueOpponentUsingCard(int index)
	{
		selectionQueue.Enqueue(index);
	}

	/// <summary>
	/// The card to play is the slot index queued by EnqueueOpponentUsingCard when that slot holds a
	/// card. Otherwise a random occupied slot is chosen.
	/// </summary>
	void OnOpponentUseCardEvent()
	{
		Transform target = null;
		if (selectionQueue.Count > 0 && opponentHandSlots[selectionQueue.Peek()].childCount > 0)
			target = opponentHandSlots[selectionQueue.Dequeue()].GetChild(0);
		else
		{
			var query = opponentHandSlots.FindAll(s => s.childCount > 0);
			if (query != null && query.Count > 0)
				target = query[UnityEngine.Random.Range(0, query.Count)].GetChild(0);
		}

		// A different card that is still raised is lowered before the played card animates. The
		// selection is then cleared either way.
		if (availableOpponentHandSlotIndex != -1 && target != null && opponentHandSlots[availableOpponentHandSlotIndex] != null
			&& opponentHandSlots[availableOpponentHandSlotIndex].childCount > 0 && (target != opponentHandSlots[availableOpponentHandSlotIndex].GetChild(0)))
			DeselectExtraCard(availableOpponentHandSlotIndex);

		availableOpponentHandSlotIndex = -1;

		if (target != null)
			StartCoroutine(UseOpponentExtraCardAnimation(target.gameObject));
	}

	/// <summary>
	/// In the first phase the card moves to the centre of the extra panel and grows to 1.3x, both
	/// from 0.3s to 0.6s. It tilts -20° from 0.84s to 0.92s. The wait of 1.2s covers these tweens.
	/// </summary>
	IEnumerator UseOpponentExtraCardAnimation(GameObject go, bool extra = false)
	{
		if (extra)
		{
			// A cloned extra card carries copies of the carousel's tweeners. They are removed so
			// the new Begin calls start clean.
			Destroy(go.GetComponent<TweenPosition>());
			Destroy(go.GetComponent<TweenScale>());
		}

		go.transform.parent = instance.opponentExtraCardsPanel.transform;
		go.transform.localPosition = Vector3.zero;

		TweenPosition tweenPos = TweenPosition.Begin(go, 0.3f, Vector3.zero);
		tweenPos.delay = 0.3f;
		tweenPos.method = UITweener.Method.EaseIn;

		TweenScale tweenScale = TweenScale.Begin(go, 0.3f, new Vector3(1.3f, 1.3f, 1.3f));
		tweenScale.delay = 0.3f;

		TweenRotation tweenRot = TweenRotation.Begin(go, 0.08f, Quaternion.Euler(0, 0, -20.0f));
		tweenRot.delay = 0.84f;

		yield return new WaitForSeconds(1.2f);

		// After the pause the card's back is revealed, tinted with the colour of the team opposite
		// OwnTeam, and its type sprite is hidden.
		SendCardUsageUpdate(go.GetComponent<CardView>());

		UITexture back = go.transform.GetComponentInChildren<UITexture>();
		back.gameObject.SetActive(true);
		back.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(TeamHelper.GetInverseTeam(GameController.Instance.OwnTeam)));

		UISprite back2 = go.transform.GetComponentInChildren<UISprite>();
		back2.enabled = false;

		// In the second phase the card rises to y 169 from 0.5s to 0.9s and shrinks to 0.6x from
		// 0.9s to 1.3s. It straightens from 1.2s to 1.8s.
		tweenPos = TweenPosition.Begin(go, 0.4f, new Vector3(0, 169, 0));
		tweenPos.delay = 0.5f;
		tweenPos.method = UITweener.Method.EaseOut;

		tweenRot = TweenRotation.Begin(go, 0.6f, Quaternion.identity);
		tweenRot.delay = 1.2f;
		tweenRot.method = UITweener.Method.EaseOut;

		tweenScale = TweenScale.Begin(go, 0.4f, new Vector3(0.6f, 0.6f, 0.6f));
		tweenScale.delay = 0.9f;
		tweenScale.method = UITweener.Method.EaseOut;

		yield return new WaitForSeconds(0.81f);

		if (!extra)
		{
			yield return new WaitForSeconds(1.5f);
			// For a hand card, the fade to clear and black runs once per slot, and the card is
			// destroyed at the first slot with no child.
			for (int i = 0; i < 6; ++i)
			{
				while (!TweenAlpha.Begin(go, 0.8f, 0))
					yield return null;

				while (!TweenColor.Begin(go, 0.8f, Color.black))
					yield return null;
				if (opponentHandSlots[i].childCount < 1)
				{
					Destroy(go);
					break;
				}
		}
		}
		else
		{
			yield return new WaitForSeconds(1.5f);
			// An extra card is made transparent at once, fades toward white and spins -1440°,
			// which is four turns, over 1s before it is destroyed.
			TweenAlpha.Begin(go, 0, 0);
			TweenColor.Begin(go, 0.8f, Color.white);
			go.GetComponent<TweenColor>().method = UITweener.Method.EaseIn;
			back.gameObject.SetActive(true);

			while (!TweenRotation.Begin(go, 1, Quaternion.Euler(0, 0, -1440.0f)))
				yield return null;
			back.gameObject.SetActive(false);
			Destroy(go);
		}

		// Button states are refreshed after the card finishes, as DealOpponentCards also does.
		UpdateButtonState();
	}

	/// <summary>
	/// The arrow buttons forward to the opponent extra carousel.
	/// </summary>
	void OnRightButtonExtra()
	{
		opponentExtraCarousel.OnRightButtonReleasedEvent();
	}

	void OnLeftButtonExtra()
	{
		opponentExtraCarousel.OnLeftButtonReleasedEvent();
	}
}
