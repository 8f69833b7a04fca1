/*
 * Draws a ring of sprites around an undo button and recolours it to show an undo count, driven by
 * events received through Messenger. Awake builds the ring once. Start, the event handlers and the
 * coroutines then feed into setCurrentUndoCountingIndicator or its near copy OnChangeUndo. These
 * read counts and mode flags from GameController and set segment colours, label text, background
 * alpha, and whether the button's collider and UIButton are enabled. Update spins the ring while
 * isAnimatedRotate is set, and the coroutines set that flag and the spin direction, so a handler
 * can redirect a spin another one started.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Exposes the most recently awakened component through the static Instance property; a second
/// RadialUndo in a scene replaces the first there.
/// </summary>
public class RadialUndo : MonoBehaviour {
    public int segmentsCount = 5;

    public float radius = 20;
    public UIAtlas radialAtlas;
    public string radialSprite;
    public int radialDepth = 2;

    public float segmentsRotation = 0f;

    public Color usedSegmentColor = Color.white;
    public Color unusedSegmentColor = Color.white;

    public GameObject backgroundButton;
    public GameObject buttonUndo;
    public GameObject replaySprite;
    public UILabel label;

    public float timeForOneRotate = 0.5f;
    private GameObject outerCircle;
    private UISprite[] radialSegments;
    private bool isAnimatedRotate = false;
    /// <summary>
    /// Only the z component is used, in degrees per second; the coroutines set its sign to choose
    /// the spin direction.
    /// </summary>
    private Vector3 rotateSpeed = Vector3.zero;
    /// <summary>
    /// Signed degrees turned since the current spin began; Update ends the spin when its magnitude
    /// reaches 360.
    /// </summary>
    private float distanceToRotate = 0;
    private static RadialUndo instance;
    public static RadialUndo Instance {
        get { return instance; }
    }

    void Awake() {
        instance = this;
        // The ring is parented to buttonUndo, so it follows the button's position and scale;
        // buttonUndo must be assigned in the inspector before Awake runs.
        outerCircle = new GameObject("UndoOuterCircle");
        outerCircle.transform.parent = buttonUndo.transform;
        outerCircle.transform.localPosition = Vector3.zero;
        outerCircle.transform.localScale = Vector3.one;
        outerCircle.layer = 16;
        radialSegments = new UISprite[segmentsCount];
        for (int i = 0; i < segmentsCount; i++) {
            // Integer division: with 5 segments the step is 72, giving angles 0, 72, 144, 216 and
            // 288; with 7 the step is 51, leaving a wider gap between the last and first segment.
            int angleForSegment = i * (360 / segmentsCount);
            UISprite sprite = NGUITools.AddSprite(outerCircle, radialAtlas, radialSprite);
            sprite.pivot = UIWidget.Pivot.Top;
            sprite.MakePixelPerfect();
            sprite.depth = radialDepth;
            sprite.cachedTransform.localEulerAngles = new Vector3(0, 0, angleForSegment + 177);
            // x = -sin(a)·r, y = cos(a)·r puts angle 0 straight above the centre at (0, radius);
            // with a = 72 and radius 20 the segment sits near (-19.02, 6.18), so higher indices
            // step counterclockwise.
            sprite.cachedTransform.localPosition = new Vector3(-Mathf.Sin(angleForSegment * Mathf.Deg2Rad) * radius, Mathf.Cos(angleForSegment * Mathf.Deg2Rad) * radius, 0);
            sprite.color = unusedSegmentColor;
            radialSegments[i] = sprite;
        }
        // The whole ring is turned by segmentsRotation after the segments are placed; Update
        // restores this angle when a spin finishes.
        outerCircle.transform.localEulerAngles = new Vector3(0, 0, segmentsRotation);
    }

    void Start() {
        replaySprite.SetActive(false);
        label.gameObject.SetActive(true);
        // Runs after Awake, so radialSegments is filled; it needs GameController.Instance to exist
        // by now.
        setCurrentUndoCountingIndicator();
    }

    void OnEnable() {
        // The executing event turns the button's click sound off and starts the spin, and the
        // executed event turns the sound back on.
        Messenger.AddListener<GameAction>("OnActionExecuting", OnActionExecuted);
        Messenger.AddListener<GameAction>("OnActionExecuted", OnResetUndoButtonSound);
        Messenger.AddListener("OnActionCanceled", OnActionCanceledByAlreadyExecuting);
        Messenger.AddListener("OnTurnReplayStart", OnTurnReplayStart);
        Messenger.AddListener("ReplayEnd", OnReplayEnd);
        Messenger.AddListener<GameSubmitState.SubmitStatus>("OnTurnSubmited", onTurnSubmitted);
        Messenger.AddListener("OnResolvedTutorialOrChallenge", onChallengeResolved);
        Messenger.AddListener<int>("OnOpponentActionMade", OnChangeUndo);
    }

    void OnDisable() {
        // Each removal must match an addition in OnEnable exactly (name, type and handler), or a
        // disabled component keeps receiving events.
        Messenger.RemoveListener<GameAction>("OnActionExecuting", OnActionExecuted);
        Messenger.RemoveListener<GameAction>("OnActionExecuted", OnResetUndoButtonSound);
        Messenger.RemoveListener("OnActionCanceled", OnActionCanceledByAlreadyExecuting);
        Messenger.RemoveListener("OnTurnReplayStart", OnTurnReplayStart);
        Messenger.RemoveListener("ReplayEnd", OnReplayEnd);
        Messenger.RemoveListener<GameSubmitState.SubmitStatus>("OnTurnSubmited", onTurnSubmitted);
        Messenger.RemoveListener("OnResolvedTutorialOrChallenge", onChallengeResolved);
        Messenger.RemoveListener<int>("OnOpponentActionMade", OnChangeUndo);
    }

    void onTurnSubmitted(GameSubmitState.SubmitStatus status) {
        // Only a successful submit refreshes the indicator; other statuses leave it unchanged.
        if (status == GameSubmitState.SubmitStatus.Success) {
            setCurrentUndoCountingIndicator();
        }
    }

    void OnActionExecuted(GameAction action) {
        // The sound stays off until the OnActionExecuted event reaches OnResetUndoButtonSound;
        // this is the only place in the class that turns it back on.
        buttonUndo.GetComponent<UIButtonSound>().enabled = false;
        StartCoroutine(DisableUndoSoundsTemporary());
    }

    void OnResetUndoButtonSound(GameAction action) {
        buttonUndo.GetComponent<UIButtonSound>().enabled = true;
    }

    void onChallengeResolved() {
        // Dims and locks the button but leaves the segments and label as they are; a later refresh
        // may unlock it again.
        buttonUndo.GetComponent<UIButton>().enabled = false;
        Color tempC = backgroundButton.GetComponent<UISprite>().color;
        tempC.a = 0.3f;
        backgroundButton.GetComponent<UISprite>().color = tempC;
        buttonUndo.GetComponent<BoxCollider>().enabled = false;
    }

    void OnActionCanceledByAlreadyExecuting() {
        // After game over no reverse spin starts, so that coroutine's re-enable of the button
        // cannot happen.
        if (!GameController.Instance.IsGameOver()) {
            StartCoroutine(ActionCanceledByAlreadyExecuting());
        }
    }

    void OnTurnReplayStart() {
        setCurrentUndoCountingIndicator();
    }

    void OnReplayEnd() {
        setCurrentUndoCountingIndicator();
    }

    /// <summary>
    /// Segments with index below the count get unusedSegmentColor and the rest get
    /// usedSegmentColor. With 5 segments and a count of 3, indices 0–2 are unused, 3–4 are used,
    /// and the label reads "3". A count above segmentsCount or below zero falls into the non-zero
    /// branch, turning every segment one colour.
    /// </summary>
    void setCurrentUndoCountingIndicator() {
        int undoSegmentsFilledCount = GameController.Instance.GetDoableCount();
        // Replay mode (unless the game is over) paints every segment used, shows the replay
        // sprite, dims and locks the button, then returns early, so the label text and the
        // Challenge/Tutorial check below are skipped.
        if (GameController.IsInReplayMode && !GameController.Instance.IsGameOver()) {
            for (int i = segmentsCount - 1; i >= 0; i--) {
                radialSegments[i].color = usedSegmentColor;
            }
            label.gameObject.SetActive(false);
            replaySprite.SetActive(true);

            Color tempC = backgroundButton.GetComponent<UISprite>().color;
            tempC.a = 0.3f;
            backgroundButton.GetComponent<UISprite>().color = tempC;

            buttonUndo.GetComponent<UIButton>().enabled = false;
            buttonUndo.GetComponent<BoxCollider>().enabled = false;
            return;
        } else {
            for (int i = segmentsCount - 1; i >= 0; i--) {
                if (i < undoSegmentsFilledCount) {
                    radialSegments[i].color = unusedSegmentColor;
                } else {
                    radialSegments[i].color = usedSegmentColor;
                }
            }

            // In Challenge Blitz this never re-enables the button, and in the branches below tempC
            // is read and written back unchanged, so the existing alpha stays.
            if (!(GameController.IsChallengeMode && GameController.onlineGameMode == OnlineGameMode.Blitz)) {
                buttonUndo.GetComponent<BoxCollider>().enabled = true;
                buttonUndo.GetComponent<UIButton>().enabled = true;
            }
            // A count equal to segmentsCount always dims and locks the button, regardless of
            // game-over or mode.
            if (undoSegmentsFilledCount == segmentsCount) {
                //Customize count undo
                if (!label.gameObject.activeInHierarchy) {
                    replaySprite.SetActive(false);
                    label.gameObject.SetActive(true);
                }
                Color tempC = backgroundButton.GetComponent<UISprite>().color;
                tempC.a = 0.3f;
                backgroundButton.GetComponent<UISprite>().color = tempC;
                buttonUndo.GetComponent<UIButton>().enabled = false;
                buttonUndo.GetComponent<BoxCollider>().enabled = false;
            } else if (undoSegmentsFilledCount != 0) {
                //Customize count undo
                if (!label.gameObject.activeInHierarchy) {
                    replaySprite.SetActive(false);
                    label.gameObject.SetActive(true);
                }
                Color tempC = backgroundButton.GetComponent<UISprite>().color;
                // Alpha 0.3 marks the button as dimmed and 1 as fully shown, matching
                // EnableButtonUndo.
                if (GameController.Instance.IsGameOver()) {
                    tempC.a = 0.3f;
                    buttonUndo.GetComponent<BoxCollider>().enabled = false;
                }
                else if(!(GameController.IsChallengeMode &&
                    GameController.onlineGameMode == OnlineGameMode.Blitz)) {
                    tempC.a = 1f;
                    buttonUndo.GetComponent<BoxCollider>().enabled = true;
                }
                backgroundButton.GetComponent<UISprite>().color = tempC;
            } else if (undoSegmentsFilledCount == 0) {
                // At zero the replay sprite replaces the numeric label, but the button stays
                // usable unless the game is over or it is Challenge Blitz.
                label.gameObject.SetActive(false);
                replaySprite.SetActive(true);
                Color tempC = backgroundButton.GetComponent<UISprite>().color;
                if (GameController.Instance.IsGameOver()) {
                    tempC.a = 0.3f;
                    buttonUndo.GetComponent<BoxCollider>().enabled = false;
                }
                else if (!(GameController.IsChallengeMode &&
                    GameController.onlineGameMode == OnlineGameMode.Blitz)) {
                    tempC.a = 1f;
                    buttonUndo.GetComponent<BoxCollider>().enabled = true;
                }
                backgroundButton.GetComponent<UISprite>().color = tempC;
            }
        }

        if (label != null) {
            label.text = undoSegmentsFilledCount.ToString();
        }
        // Final override: in Challenge or Tutorial mode the button is dimmed and locked whenever
        // the state is not Playing or it is the AI's turn, whatever the branches above chose.
        if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial) {
            if (GameController.Instance.CurrentGameState != GameState.Playing || GameController.Instance.IsAITurn) {
                buttonUndo.GetComponent<UIButton>().enabled = false;
                Color tempC = backgroundButton.GetComponent<UISprite>().color;
                tempC.a = 0.3f;
                backgroundButton.GetComponent<UISprite>().color = tempC;
                buttonUndo.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    void SM_UndoCommand() {
        // Only forwards the request; the indicator changes later, through the events this
        // component listens to.
        GameController.Instance.UndoLastAction();
    }

    private void Update() {
        if (isAnimatedRotate) {
            // Example: with timeForOneRotate 0.5 the speed is -720°/s, so about 0.5 s of frames
            // push the total past -360.
            distanceToRotate += rotateSpeed.z * Time.deltaTime;
            outerCircle.transform.eulerAngles += rotateSpeed * Time.deltaTime;
            if (Mathf.Abs(distanceToRotate) >= 360) {
                // Snapping to (0, 0, segmentsRotation) discards the frame's overshoot past a full
                // turn, so repeated spins do not drift.
                outerCircle.transform.eulerAngles = new Vector3(0, 0, segmentsRotation);
                distanceToRotate = 0;
                isAnimatedRotate = false;
            }
        }
    }

    IEnumerator DisableUndoSoundsTemporary() {
        isAnimatedRotate = true;
        // timeForOneRotate is a float, so this is float division; the negative sign gives the
        // opposite direction to the cancel spin.
        rotateSpeed = new Vector3(0, 0, -360 / timeForOneRotate);
        // Scale up to 1.1 and fade the tween target in over the first half, then back to 1 and
        // transparent over the second half, so the pulse lasts exactly one rotation.
        TweenScale.Begin(buttonUndo, timeForOneRotate / 2, new Vector3(1.1f, 1.1f, 1.1f));
        TweenColor.Begin(buttonUndo.GetComponent<UIButton>().tweenTarget.gameObject, timeForOneRotate / 2, new Color(1, 1, 1, 1));

        yield return new WaitForSeconds(timeForOneRotate / 2);

        TweenScale.Begin(buttonUndo, timeForOneRotate / 2, new Vector3(1, 1, 1));
        TweenColor.Begin(buttonUndo.GetComponent<UIButton>().tweenTarget.gameObject, timeForOneRotate / 2, new Color(1, 1, 1, 0));

        yield return new WaitForSeconds(timeForOneRotate / 2);

        // Refreshing only after the full duration lets the indicator show the count after the
        // action rather than before it.
        setCurrentUndoCountingIndicator();
    }

    // Если отменили действ сразу после его выполнения, то корректируем скорость вращения кружка (отменяем)
    IEnumerator ActionCanceledByAlreadyExecuting() {
        // The spin reverses without resetting distanceToRotate. If the forward spin had reached
        // -300, the speed of +720 must go back through 0 to +360, taking about 0.92 s, while this
        // coroutine refreshes after 0.5 s. A running DisableUndoSoundsTemporary is not stopped and
        // still refreshes at its own end.
        isAnimatedRotate = true;
        buttonUndo.GetComponent<BoxCollider>().enabled = false;
        buttonUndo.GetComponent<UIButton>().enabled = false;

        rotateSpeed = new Vector3(0, 0, 360 / timeForOneRotate);
        yield return new WaitForSeconds(timeForOneRotate);
        // The button is re-enabled here outside Challenge Blitz, but the refresh that follows can
        // lock it again.
        if (!(GameController.IsChallengeMode &&
            GameController.onlineGameMode == OnlineGameMode.Blitz)) {
            buttonUndo.GetComponent<BoxCollider>().enabled = true;
            buttonUndo.GetComponent<UIButton>().enabled = true;
        }
        setCurrentUndoCountingIndicator();
    }

    /// <summary>
    /// Toggles the button directly without consulting game state or touching the segments; any
    /// later refresh can override it.
    /// </summary>
    public void EnableButtonUndo(bool value) {
        if (value) {
            buttonUndo.GetComponent<UIButton>().enabled = true;
            Color tempC = backgroundButton.GetComponent<UISprite>().color;
            tempC.a = 1f;
            backgroundButton.GetComponent<UISprite>().color = tempC;
            buttonUndo.GetComponent<BoxCollider>().enabled = true;
        }
        else {
            buttonUndo.GetComponent<UIButton>().enabled = false;
            Color tempC = backgroundButton.GetComponent<UISprite>().color;
            tempC.a = 0.3f;
            backgroundButton.GetComponent<UISprite>().color = tempC;
            buttonUndo.GetComponent<BoxCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Repeats the non-replay logic of setCurrentUndoCountingIndicator, but takes the count from
    /// the event instead of GetDoableCount. Example: with 5 segments, a count of 0 paints all
    /// segments used, shows the replay sprite and sets the label to "0".
    /// </summary>
    void OnChangeUndo(int count) {
        // Game over and replay mode return before any change, so the click sound and ring are left
        // untouched.
        if (GameController.Instance.IsGameOver() || GameController.IsInReplayMode) {
            return;
        }
        buttonUndo.GetComponent<UIButtonSound>().enabled = false;
        // The spin runs alongside the synchronous recolouring below. The sound disabled above
        // comes back only through OnResetUndoButtonSound.
        StartCoroutine(AnimateUndoRotate());

        int undoSegmentsFilledCount = count;
        for (int i = segmentsCount - 1; i >= 0; i--) {
            if (i < undoSegmentsFilledCount) {
                radialSegments[i].color = unusedSegmentColor;
            }
            else {
                radialSegments[i].color = usedSegmentColor;
            }
        }

        if (!(GameController.IsChallengeMode && GameController.onlineGameMode == OnlineGameMode.Blitz)) {
            buttonUndo.GetComponent<BoxCollider>().enabled = true;
            buttonUndo.GetComponent<UIButton>().enabled = true;
        }
        if (undoSegmentsFilledCount == segmentsCount) {
            //Customize count undo
            if (!label.gameObject.activeInHierarchy) {
                replaySprite.SetActive(false);
                label.gameObject.SetActive(true);
            }
            Color tempC = backgroundButton.GetComponent<UISprite>().color;
            tempC.a = 0.3f;
            backgroundButton.GetComponent<UISprite>().color = tempC;
            buttonUndo.GetComponent<UIButton>().enabled = false;
            buttonUndo.GetComponent<BoxCollider>().enabled = false;
        }
        else if (undoSegmentsFilledCount != 0) {
            //Customize count undo
            if (!label.gameObject.activeInHierarchy) {
                replaySprite.SetActive(false);
                label.gameObject.SetActive(true);
            }
            Color tempC = backgroundButton.GetComponent<UISprite>().color;
            if (GameController.Instance.IsGameOver()) {
                tempC.a = 0.3f;
                buttonUndo.GetComponent<BoxCollider>().enabled = false;
            }
            else if (!(GameController.IsChallengeMode &&
                GameController.onlineGameMode == OnlineGameMode.Blitz)) {
                tempC.a = 1f;
                buttonUndo.GetComponent<BoxCollider>().enabled = true;
            }
            backgroundButton.GetComponent<UISprite>().color = tempC;
        }
        else if (undoSegmentsFilledCount == 0) {
            label.gameObject.SetActive(false);
            replaySprite.SetActive(true);
            Color tempC = backgroundButton.GetComponent<UISprite>().color;
            if (GameController.Instance.IsGameOver()) {
                tempC.a = 0.3f;
                buttonUndo.GetComponent<BoxCollider>().enabled = false;
            }
            else if (!(GameController.IsChallengeMode &&
                GameController.onlineGameMode == OnlineGameMode.Blitz)) {
                tempC.a = 1f;
                buttonUndo.GetComponent<BoxCollider>().enabled = true;
            }
            backgroundButton.GetComponent<UISprite>().color = tempC;
        }

        if (label != null) {
            label.text = undoSegmentsFilledCount.ToString();
        }
        // Same final Challenge/Tutorial override as in setCurrentUndoCountingIndicator, applied
        // after the event's count is shown.
        if (GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial) {
            if (GameController.Instance.CurrentGameState != GameState.Playing || GameController.Instance.IsAITurn) {
                buttonUndo.GetComponent<UIButton>().enabled = false;
                Color tempC = backgroundButton.GetComponent<UISprite>().color;
                tempC.a = 0.3f;
                backgroundButton.GetComponent<UISprite>().color = tempC;
                buttonUndo.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Plays the same spin and pulse as DisableUndoSoundsTemporary but ends without a refresh,
    /// because OnChangeUndo already applied the new state.
    /// </summary>
    IEnumerator AnimateUndoRotate() {
        isAnimatedRotate = true;
        rotateSpeed = new Vector3(0, 0, -360 / timeForOneRotate);
        TweenScale.Begin(buttonUndo, timeForOneRotate / 2, new Vector3(1.1f, 1.1f, 1.1f));
        TweenColor.Begin(buttonUndo.GetComponent<UIButton>().tweenTarget.gameObject, timeForOneRotate / 2, new Color(1, 1, 1, 1));

        yield return new WaitForSeconds(timeForOneRotate / 2);

        TweenScale.Begin(buttonUndo, timeForOneRotate / 2, new Vector3(1, 1, 1));
        TweenColor.Begin(buttonUndo.GetComponent<UIButton>().tweenTarget.gameObject, timeForOneRotate / 2, new Color(1, 1, 1, 0));

        yield return new WaitForSeconds(timeForOneRotate / 2);
    }
}
