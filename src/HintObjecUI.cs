/*
 * Shows a movement hint. The root fades in, moves from a start to an end position over 0.5 s while
 * a shadow grows vertically, waits 0.2 s, vanishes and repeats. OnStartMove stores the positions
 * and starts the loop. OnStopMove fades the hint out and breaks the loop. OnStartDoubleTap instead
 * shows a label and a hand animation.
 */
using UnityEngine;

public class HintObjecUI : MonoBehaviour {
    [SerializeField] private TweenPosition rootTweenPosition;
    [SerializeField] private TweenScale    shadowTweenScale;
    [SerializeField] private GameObject    rootOfObjects;
    [SerializeField] private TweenAlpha    rootTweenAlpha;
    [SerializeField] private UILabel       labelHint;
    [SerializeField] private GameObject    doubleTapHand;
    
    private Vector3 startPosition;
    private Vector3 endPosition;

    private void OnEnable() {
        rootOfObjects.SetActive(false);
    }

    private void OnDisable() {
        if (rootOfObjects != null) {
            rootOfObjects.SetActive(false);
        }
    }
    
    /// <summary>
    /// The hint argument is a localization key, not display text.
    /// </summary>
    public void UpdateHintText(string hint) {
        labelHint.text = Localization.Get(hint);
    }
    
    /// <summary>
    /// Fades out from the current alpha over 0.2 s. The pending finish handlers are cleared first,
    /// so the move loop cannot restart. The handler then hides the root and rewinds the position
    /// and shadow tweens to their starting values.
    /// </summary>
    public void OnStopMove() {
        doubleTapHand.SetActive(false);
        labelHint.gameObject.SetActive(false);
        if (rootOfObjects.activeSelf) {
            rootTweenAlpha.from = rootTweenAlpha.value;
            rootTweenAlpha.to = 0;
            rootTweenAlpha.duration = 0.2f;
            rootTweenAlpha.onFinished.Clear();
            EventDelegate.Add(rootTweenAlpha.onFinished, () => {
                rootOfObjects.SetActive(false);
                rootTweenPosition.from = startPosition;
                rootTweenPosition.to = endPosition;
                rootTweenPosition.duration = 500f/1000f;
                rootTweenPosition.worldSpace = false;
                rootTweenPosition.ResetToBeginning();
                shadowTweenScale.from = new Vector3(1, 0, 1);
                shadowTweenScale.to = Vector3.one;
                shadowTweenScale.duration = 500f/1000f;
                shadowTweenScale.ResetToBeginning();
            }, true);
            rootTweenAlpha.ResetToBeginning();
            rootTweenAlpha.enabled = true;
            rootTweenPosition.enabled = false;
            shadowTweenScale.enabled = false;
        }
    }
    
    public void OnStartDoubleTap(string hint) {
        UpdateHintText(hint);
        labelHint.gameObject.SetActive(true);
        doubleTapHand.SetActive(true);
        // The hand's Animator must define a doubleTap trigger.
        doubleTapHand.GetComponent<Animator>().SetTrigger("doubleTap");
    }
    
    /// <summary>
    /// Positions must be set before StartTweenAlpha, because the tweens read them. The angle
    /// rotates the shadow's parent around z.
    /// </summary>
    public void OnStartMove(Vector3 _startPosition, Vector3 _endPosition, float angle, string hint) {
        startPosition = _startPosition;
        endPosition = _endPosition;
        
        StartTweenAlpha();
        
        UpdateHintText(hint);
        labelHint.gameObject.SetActive(true);
        // Clears any 0.2 s delay left by an earlier loop's fade-out, so the first fade-in is not
        // held back.
        rootTweenAlpha.delay = 0f;
        Vector3 rotation = shadowTweenScale.transform.parent.eulerAngles;
        rotation.z = angle;
        shadowTweenScale.transform.parent.eulerAngles=rotation;
    }

    /// <summary>
    /// Near-instant fade-in whose one-shot handler starts the move. The position tween is rewound
    /// but left disabled, so the root waits at startPosition.
    /// </summary>
    private void StartTweenAlpha() {
        rootOfObjects.SetActive(true);
        rootTweenAlpha.enabled = false;
        rootTweenAlpha.from = 0;
        rootTweenAlpha.to = 1f;
        rootTweenAlpha.duration = 0.002f;
        rootTweenAlpha.ResetToBeginning();
        EventDelegate.Add(rootTweenAlpha.onFinished, ()=> {
            StartTweenPosition();
        }, true);
        rootTweenAlpha.enabled = true;

        rootTweenPosition.enabled = false;
        rootTweenPosition.from = startPosition;
        rootTweenPosition.to = endPosition;
        rootTweenPosition.duration = 500f/1000f;
        rootTweenPosition.worldSpace = false;
        rootTweenPosition.ResetToBeginning();

    }

    /// <summary>
    /// Moves the root and grows the shadow in y from 0 to 1 over 0.5 s. The one-shot handler fades
    /// the root out and restarts StartTweenAlpha, which forms the loop.
    /// </summary>
    private void StartTweenPosition() {
        rootTweenPosition.enabled = false;
        rootTweenPosition.from = startPosition;
        rootTweenPosition.to = endPosition;
        rootTweenPosition.duration = 500f/1000f;
        rootTweenPosition.worldSpace = false;
        rootTweenPosition.ResetToBeginning();
        EventDelegate.Add(rootTweenPosition.onFinished, ()=> {
            rootTweenAlpha.enabled = false;
            rootTweenAlpha.from = 1f;
            rootTweenAlpha.to = 0f;
            rootTweenAlpha.duration = 0.002f;
            rootTweenAlpha.delay = 0f;
            rootTweenAlpha.ResetToBeginning();
            EventDelegate.Add(rootTweenAlpha.onFinished, ()=> {
                StartTweenAlpha();
            }, true);
            rootTweenAlpha.enabled = true;
            // Set after enabling, so the fade-out holds the root at the end position for 0.2 s.
            // Later fade-ins keep this delay.
            rootTweenAlpha.delay = 200f/1000f;
        }, true);
        rootTweenPosition.enabled = true;

        shadowTweenScale.enabled = false;
        shadowTweenScale.from = new Vector3(1, 0, 1);
        shadowTweenScale.to = Vector3.one;
        shadowTweenScale.duration = 500f/1000f;
        shadowTweenScale.ResetToBeginning();
        shadowTweenScale.enabled = true; 
    }
}
