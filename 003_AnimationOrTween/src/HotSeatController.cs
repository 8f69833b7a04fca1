/*
 * Collects the hot-seat setup of two local players in turn and then starts the match. A counter
 * selects the player being set up: at 0, the team, name and chosen cards go to the first player's
 * fields, and at 1 or more they go to the second player's. SetupSingleton switches the game mode,
 * clears the data and reloads any earlier setup saved under "HSGD". Each ChooseCards call moves on
 * to the next player. After the first player it asks for the setup form again, and after the
 * second it builds, saves and loads the game.
 */
using System.Collections.Generic;
using UnityEngine;

public class HotSeatController : MonoBehaviour
{
  public int currentHotSeatUserCounter;
  public GameData currentHotSeatData;
  public int extraCardsAmount;
  /// <summary>
  /// Created eagerly when the class is first used, on a new GameObject of its own.
  /// </summary>
  private static HotSeatController instance = new GameObject("HotSeatController").AddComponent<HotSeatController>();

  public HotSeatController()
  {
    this.currentHotSeatData = new GameData();
    this.extraCardsAmount = 99;
  }

  public static HotSeatController Instance
  {
    get
    {
      return HotSeatController.instance;
    }
  }

  public void StartSettingInfo()
  {
    this.currentHotSeatData = new GameData();
    this.currentHotSeatUserCounter = 0;
  }

  public void ChooseCards(List<Card> avaliableCards)
  {
    if (this.currentHotSeatUserCounter == 0)
      this.currentHotSeatData.cardsIDFirstPlayer = avaliableCards.ConvertAll(card => card.uid).ToArray();
    else if (this.currentHotSeatUserCounter >= 1)
      this.currentHotSeatData.cardsIDSecondPlayer = avaliableCards.ConvertAll(card => card.uid).ToArray();
    // For example, the first call moves the counter from 0 to 1 and broadcasts the setup form, and
    // the second call moves it from 1 to 2 and starts the game.
    ++this.currentHotSeatUserCounter;
    if (this.currentHotSeatUserCounter >= 2)
      this.StartGame();
    else
      Messenger.Broadcast("SM_ShowSetupForm");
  }

  private void StartGame()
  {
    TeamConfig teamConfigFromID = TeamsConfig.Instance.GetTeamByTeamId(this.currentHotSeatData.player1Team);
    // Reset here so a later round begins again with the first player.
    this.currentHotSeatUserCounter = 0;
    // The new game is built before it is saved, as the match loads it from the save: a default map
    // of the first player's team and each player's team deck.
    this.currentHotSeatData.map = MapHelper.GetDefaultMap(teamConfigFromID);
    this.currentHotSeatData.mapID = this.currentHotSeatData.map.mapEnvUID;
    this.currentHotSeatData.myHand = NewHand(this.currentHotSeatData.player1Team);
    this.currentHotSeatData.opponentHand = NewHand(this.currentHotSeatData.player2Team);
    // Both players get the same default avatar.
    this.currentHotSeatData.myID = AvatarsConfig.instance.GetDefaultAvatar().uid;
    this.currentHotSeatData.opponentID = AvatarsConfig.instance.GetDefaultAvatar().uid;
    GameController.SaveHotSeatGameData(this.currentHotSeatData);
    SceneLoader.LoadGame();
  }

  /// <summary>
  /// A player's starting hand: the cards of the team's base deck.
  /// </summary>
  private static Hand NewHand(int teamId)
  {
    Hand hand = new Hand();
    Deck deck = Deck.CreateBaseDeck(teamId);
    // A missing base deck yields an empty deck, and a created deck is destroyed once it has been
    // serialized.
    hand.deck = deck != null ? deck.SaveToDeckDataJson() : new DeckDataJson();
    if (deck != null)
      deck.Destroy();
    return hand;
  }

  public void SetTeamId(int teamID)
  {
    if (this.currentHotSeatUserCounter == 0)
      this.currentHotSeatData.player1Team = teamID;
    else if (this.currentHotSeatUserCounter >= 1)
      this.currentHotSeatData.player2Team = teamID;
  }

  public void SetName(string nickname)
  {
    // The first player's nickname is stored as gameName, and the second player's as opponentName.
    if (this.currentHotSeatUserCounter >= 1)
      this.currentHotSeatData.opponentName = nickname;
    else
      this.currentHotSeatData.gameName = nickname;
  }

  public string GetCurrentName()
  {
    return this.currentHotSeatUserCounter >= 1 ? this.currentHotSeatData.opponentName : this.currentHotSeatData.gameName;
  }

  public void SetupSingleton()
  {
    GameController.gameMode = GameMode.HotSeat;
    this.StartSettingInfo();
    string str = PlayerPrefsExt.GetString("HSGD", (string) null);
    // With no saved data, the fresh empty GameData from StartSettingInfo stays in place.
    if (string.IsNullOrEmpty(str))
      return;
    this.currentHotSeatData = MiniJsonExtensions.toObject<GameData>(str);
  }
}
