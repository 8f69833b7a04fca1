/*
 * Plays a three-step intro for a mentor popup. The content slides in from the left, then the
 * speech bubble scales up, then the bottom panel tweens to its resting position. Each step starts
 * from the previous tween's finish callback, which is registered as one-shot so it does not
 * repeat.
 */
using UnityEngine;

public class MentorPopupShow : MonoBehaviour {
    public GameObject content;
    public GameObject speechOfMentor;
    public GameObject bottomPanel;

    public float movingTime = 0.3f;

    // Use this for initialization
    void Start() {
        // Keeps the bubble hidden until the slide-in ends.
        speechOfMentor.SetActive(false);
        // Starts the content 1200 units to the left so the tween to zero slides it into view.
        content.transform.localPosition = new Vector3(-1200, 0, 0);
        TweenPosition.Begin(content, movingTime, Vector3.zero);
        TweenPosition tp = content.GetComponent<TweenPosition>();
        tp.method = UITweener.Method.EaseIn;

        EventDelegate.Add(content.GetComponent<TweenPosition>().onFinished, delegate () {
            showSpeech();
        }, true);
    }

    // Update is called once per frame
    void Update() {

    }



    void showSpeech() {
        // Shrinks the bubble almost to nothing before showing it, so it appears to grow to full
        // size.
        speechOfMentor.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
        speechOfMentor.SetActive(true);
        TweenScale.Begin(speechOfMentor, 0.2f, Vector3.one);
        TweenScale ts = speechOfMentor.GetComponent<TweenScale>();
        ts.method = UITweener.Method.EaseIn;
        EventDelegate.Add(ts.onFinished, delegate () {
            showBottomPanel();
        }, true);


    }

    void showBottomPanel() {
        // The bottom panel is optional; without it the sequence ends with the speech bubble.
        if (bottomPanel != null) {
            TweenPosition.Begin(bottomPanel, 0.2f, Vector3.zero);
        }
    }
}
