/*
 * Runs a two-tab deck switcher, regular cards and extra cards, and remembers in activeButton which
 * tab is in front. Switching tabs broadcasts a Messenger event, slides the two tab buttons, swaps
 * their panel depths and moves a card-usage strip in or out. The strip is built once in OnEnable
 * by cloning the card object into a grid, one widget per card allowed per round. UgradeDeckUsage
 * then fades each widget between its two child sprites, so it shows nothing until OnEnable has
 * filled usageList. While enabled, the class listens for card selection changes and switches a
 * glow on the regular tab.
 */
using UnityEngine;

public class DecksSwitcher : MonoBehaviour {
    public GameObject cardsButton;
    public GameObject extraCardsButton;
    public GameObject card;
    public GameObject cardsUsageObject;
    public GameObject cardsGlow;
    public BalloonResizer resizer;

    public UIGrid grid;

    public UnityEngine.GameObject leftArrow;
    public UnityEngine.GameObject rightArrow;

    /// <summary>
    /// Set by OnEnable, ResetSwitch and the two Show…Panel methods, and compared by reference
    /// against the two tab objects; it is null until one of these runs.
    /// </summary>
    private GameObject activeButton;

    public bool IsExtraActive {
        get {
            return activeButton == extraCardsButton;
        }
    }

    public void SetTeamConfig(TeamConfig config) {
        // Only the regular tab gets its texture here; the loaded resource is cast straight to
        // Texture2D.
        cardsButton.GetComponentInChildren<UITexture>().mainTexture = (Texture2D)ResourcesHelper.Load(config.cardsButton, typeof(Texture2D));
    }

    public void UgradeDeckUsage() {
        int leftCardValue = 0;

        if (GameController.Instance.CurrentDeck != null) {
            // Example: cardsPerRound 5, cardsPerGame 3 and countUsedExtraCard 1 give 5 - 3 + 1 =
            // 3. With no current deck the value stays 0.
            leftCardValue = (NetworkController.Instance.currentGame.cardsPerRound - GameController.Instance.CurrentDeck.cardsPerGame) + GameController.Instance.countUsedExtraCard;
        }

        // Widgets with index below leftCardValue fade Sprite0 out and Sprite1 in over 0.2 s, and
        // the rest do the reverse. With 3 and five widgets, the first three show Sprite1; with 0
        // or less, all show Sprite0.
        for (int i = 0; i < usageList.size; i++) {
            if (i < leftCardValue) {
                TweenAlpha.Begin(usageList[i].transform.Find("Sprite0").gameObject, 0.2f, 0f);
                TweenAlpha.Begin(usageList[i].transform.Find("Sprite1").gameObject, 0.2f, 1f);
            } else {
                TweenAlpha.Begin(usageList[i].transform.Find("Sprite0").gameObject, 0.2f, 1f);
                TweenAlpha.Begin(usageList[i].transform.Find("Sprite1").gameObject, 0.2f, 0f);
            }
        }
    }

    public void OnEnable() {
        // Called before the tab state is reset, so the strip is built or deactivated before
        // HideCardUsageScreen moves it.
        InitDeckUsageList();

        activeButton = cardsButton;
        // Depth 3 marks the front tab and depth 1 the back one; ScaleTabsSelector and ResetSwitch
        // use the same pair.
        cardsButton.GetComponent<UIPanel>().depth = 3;
        extraCardsButton.GetComponent<UIPanel>().depth = 1;
        HideCardUsageScreen();

        // Added on each enable and removed in OnDisable, so handlers do not pile up across enable
        // cycles.
        Messenger.AddListener<Card>("OnCardSelectionChanged", OnCardSelectionChanged);

        InitArrows();
    }

    public void OnDisable() {
        Messenger.RemoveListener<Card>("OnCardSelectionChanged", OnCardSelectionChanged);
    }

    public void InitArrows() {
        // Arrows are only hidden here; ShowArrows is the only method that turns them back on.
        if (!GameController.TutorialEnabledInGame())
            HideArrows();
    }

    public void HideArrows() {
        // If either arrow is unassigned, neither one is touched.
        if (leftArrow == null || rightArrow == null)
            return;

        leftArrow.SetActive(false);
        rightArrow.SetActive(false);

    }

    public void ShowArrows() {
        if (leftArrow == null || rightArrow == null)
            return;

        leftArrow.SetActive(true);
        rightArrow.SetActive(true);
    }

    public void OnCardSelectionChanged(Card c) {
        // The glow follows the selection only while the regular tab is in front; on the extra tab
        // it keeps its last state.
        if (activeButton != cardsButton || cardsGlow == null)
            return;

        if (c != null) {
            cardsGlow.SetActive(true);
        } else {
            cardsGlow.SetActive(false);
        }
    }

    public void ShowCardsPanel() {
        // In tutorial mode a switch is refused until TutorialAI allows it; ShowExtraCardPanel has
        // the same guard.
        if (GameController.gameMode == GameMode.Tutorial && !TutorialAI.Instance.CanSwitchCards)
            return;

        // Acts only on a real change, so clicking the tab that is already in front broadcasts and
        // tweens nothing.
        if (activeButton != cardsButton) {
            activeButton = cardsButton;
            Messenger.Broadcast("OnShowCardsPanel");
            ScaleTabsSelector(extraCardsButton, cardsButton);
            HideCardUsageScreen();

            // Clears the selection in GameController and in the extra card view, so no card stays
            // selected after leaving the tab.
            GameController.Instance.SelectedCard = null;
            if (CardViewExtraController.GetSelectedCard() != null)
                CardViewExtraController.GetSelectedCard().viewObj.GetComponent<CardViewExtraController>().SelectedCard = null;
        }
    }

    public void ShowExtraCardPanel() {
        if (GameController.gameMode == GameMode.Tutorial && !TutorialAI.Instance.CanSwitchCards)
            return;

        if (activeButton != extraCardsButton) {
            activeButton = extraCardsButton;
            Messenger.Broadcast("OnShowExtraCardsPanel");
            ScaleTabsSelector(cardsButton, extraCardsButton);
            ShowCardUsageScreen();
        }
    }

    /// <summary>
    /// On the regular tab with the craft panel open and a card selected, the button asks for trash
    /// instead of switching decks.
    /// </summary>
    public void SM_SwitchDeck() {
        if (activeButton == extraCardsButton) {
            ShowCardsPanel();
        } else if (GameController.IsCraftCardPanelActive() && GameController.Instance.SelectedCard != null) {
            Messenger.Broadcast("OnTrashSelected");
        } else {
            ShowExtraCardPanel();
        }
    }

    public void ScaleTabsSelector(GameObject unactive, GameObject active) {
        // Over 0.1 s the back tab slides to (-13, 30, 0) and the front tab to (8, 7, 0); the depth
        // swap draws the front one on top.
        TweenPosition.Begin(unactive, 0.1f, new Vector3(-13, 30, 0));
        TweenPosition.Begin(active, 0.1f, new Vector3(8, 7, 0));

        unactive.GetComponent<UIPanel>().depth = 1;
        active.GetComponent<UIPanel>().depth = 3;
    }

    public void ShowCardUsageScreen() {
        if (cardsUsageObject == null)
            return;

        // If the tutorial check returns false, the strip is deactivated rather than moved.
        // Otherwise it shows at the local origin and hides at y = -90.
        if (!GameController.TutorialEnabledInGame()) {
            cardsUsageObject.SetActive(false);
            return;
        }

        TweenPosition.Begin(cardsUsageObject, 0.1f, Vector3.zero);
    }

    public void HideCardUsageScreen() {
        if (cardsUsageObject == null)
            return;

        if (!GameController.TutorialEnabledInGame()) {
            cardsUsageObject.SetActive(false);
            return;
        }

        TweenPosition.Begin(cardsUsageObject, 0.1f, (new Vector3(0, -90, 0)));
    }

    /// <summary>
    /// Holds the template card object followed by its clones, one entry per card per round.
    /// </summary>
    private BetterList<GameObject> usageList = new BetterList<GameObject>();

    public void InitDeckUsageList() {
        if (card == null)
            return;

        if (!GameController.TutorialEnabledInGame()) {
            cardsUsageObject.SetActive(false);
            return;
        }

        // Only the first call that gets this far builds the list; later calls keep the existing
        // widgets.
        if (usageList.size > 0)
            return;
        
        usageList = new BetterList<GameObject>();

        int usageListCount = NetworkController.Instance.currentGame.cardsPerRound;

        // With zero cards per round the template is hidden and the list stays empty, so
        // UgradeDeckUsage has nothing to fade.
        if (usageListCount == 0) {
            card.SetActive(false);
            return;
        }

        // The template itself is the first widget, so cardsPerRound 4 gives the template plus 3
        // clones.
        usageList.Add(card);

        for (int i = 0; i < usageListCount - 1; i++) {
            GameObject obj = (GameObject)Instantiate(card);
            usageList.Add(obj);
            obj.transform.parent = grid.transform;
        }

        // The grid lays out the clones and then calls OnReposition to fit the balloon around them.
        grid.GetComponent<UIGrid>().onReposition = OnReposition;
        grid.GetComponent<UIGrid>().Reposition();
    }

    public void OnReposition() {
        resizer.Resize();
        // Moves the grid left by half the balloon width minus half of resizer.offset.x. For
        // example, width 200 and offset.x 20 give 100 - 10 = 90. The move is subtracted from the
        // current position, so each reposition shifts the grid again.
        grid.transform.localPosition -= new Vector3((resizer.gameObject.GetComponent<UIBalloon>().width / 2) - resizer.offset.x / 2, 0, 0);
    }
    /// <summary>
    /// True when the deck is a full deck (30 cards), false for a balance deck (18 cards).
    /// </summary>
    public bool IsFullDeck { get; private set; }

    public void SetFullDeck() {
        // IsFullDeck is only set by these two methods and is not read anywhere in this class.
        IsFullDeck = true;
    }

    public void SetBalanceDeck() {
        IsFullDeck = false;
    }

    /// <summary>
    /// Back to the regular-cards tab in front. teamSuffix names the team's art (TeamsConfig); the
    /// tab texture itself comes from SetTeamConfig.
    /// </summary>
    public void ResetSwitch(string teamSuffix) {
        // Only the depths are reset; the tabs are not tweened back, nothing is broadcast and the
        // usage strip stays where it is.
        TeamSuffix = teamSuffix;
        activeButton = cardsButton;
        cardsButton.GetComponent<UIPanel>().depth = 3;
        extraCardsButton.GetComponent<UIPanel>().depth = 1;
    }

    public string TeamSuffix { get; private set; }

    public void ShowSwitcher() {
        // Only reactivates the extra tab; the regular tab stays in front.
        extraCardsButton.SetActive(true);
    }

    /// <summary>
    /// No extra cards: only the regular tab stays, in front.
    /// </summary>
    public void HideSwitcher() {
        // Goes through ShowCardsPanel, so its tutorial guard, broadcast, tween and selection reset
        // all apply before the extra tab is hidden.
        if (IsExtraActive)
            ShowCardsPanel();
        extraCardsButton.SetActive(false);
    }
}
