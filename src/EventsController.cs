using System;
using UnityEngine;

/// <summary>
/// Turns NGUI touch callbacks into static click, swipe and press events; listeners default to
/// no-ops so they can be invoked without null checks.
/// </summary>
public class EventsController : MonoBehaviour {

    public static Action onClickAction = () => { }; // single click
    public static Action onDoubleClickAction = () => { }; // double click

    public static Action onLeftSwipeAction = () => { }; // swipe left
    public static Action onRightSwipeAction = () => { }; // swipe right
    public static Action<bool> onUpSwipeAction = (a) => { }; // swipe up
    public static Action onDownSwipeAction = () => { }; // swipe down

    public static Action onPressAction = () => { }; // press
    public static Action onPressAndHold = () => { }; // press and hold
    public static Action onPressDown = () => { }; // press down
    public static Action onPressUp = () => { }; // press up


    private bool one_click = false;
    private bool timer_running;
    private float timer_for_double_click;

    /// <summary>
    /// Defines whether to broadcast swipe and click events
    /// </summary>
    public bool isAllowCallbakClick = true;

    /// <summary>
    /// Clicks are broadcast only while this component is enabled.
    /// </summary>
    public void OnEnable() {
        broadCast = true;
    }
    public void OnDisable() {
        broadCast = false;
    }
    public void Test() {
        onUpSwipeAction(false);
    }
    public void TestClick() {

        // Advances the double-click state without firing listeners, then restores the flag.
        isAllowCallbakClick = false;
        OnClick();
        isAllowCallbakClick = true;
    }
    private float swipeThreshold => SettingsManager.Instance.SwipeThreshold; // delta threshold for swipes
    private float holdDelay => SettingsManager.Instance.HoldDelay; // hold delay to trigger press and hold
    private int touchId; // touch id. Increments on every release
    private int currenttouch; // id of delayed process
    private bool isHoldInProcess; // flag for delayed process

    private bool _pressed; // must be true for press and hold to fire; cleared on drag and after the hold check
    private bool broadCast; // enables click callbacks

    void OnDragStart() {
        _canTriggerSwipe = true;
        canTriggerSwipe = true;
        isHoldInProcess = false;

        // in case we have OnDrag callback
        // we don't need OnPress callback
        _pressed = false; 

        // stop delayed process
        StopAllCoroutines();
    }

    private bool _canTriggerSwipe = false;
    public bool canTriggerSwipe = false;
    void OnDrag(Vector2 delta)  {
        _pressed = false;
        if (_canTriggerSwipe)
        {
            // The threshold is compared with the squared drag length, so a SwipeThreshold of 400
            // means 20 pixels.
            if (UICamera.currentTouch.totalDelta.sqrMagnitude < swipeThreshold) return;
            // One swipe per drag; OnDragStart re-arms it.
            _canTriggerSwipe = false;
        
            // Direction comes from this frame's delta, not the total drag; equal axes count as
            // vertical.
            if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) {
                if (delta.x < 0) {
                    if(isAllowCallbakClick)
                        onLeftSwipeAction();
                }
                else {
                    if(isAllowCallbakClick)
                        onRightSwipeAction();
                }
            }
            else {
                if (delta.y < 0) {
                    if(isAllowCallbakClick)
                        onDownSwipeAction();
                }
                else {
                    if(isAllowCallbakClick)
                        onUpSwipeAction(true);
                }
            }
        }
    }

    public void OnClick()
    {
        if (!broadCast) return;
        // A second click within 0.3 s fires a double click and re-arms; a later one counts as a
        // new single. Clicks at 0.0 and 0.2 s give click then double click; at 0.0 and 0.5 s, two
        // clicks.
        if (!one_click)
        {
            one_click = true;
            timer_for_double_click = Time.time;
            if (isAllowCallbakClick)
                onClickAction();
        }
        else if (Time.time - timer_for_double_click > 0.3f)
        {
            if (isAllowCallbakClick)
                onClickAction();
            one_click = true;
            timer_for_double_click = Time.time;
        }
        else
        {
            if (isAllowCallbakClick)
                onDoubleClickAction();
            one_click = false;
        }
    }

    public void OnPress(bool isPressed)
    {
        // Any press change cancels a pending hold timer.
        StopAllCoroutines();
        if (isPressed)
        {
            if (isAllowCallbakClick)
                onPressDown();
            if (!isHoldInProcess)
            {
                currenttouch = touchId;
                _pressed = true;
                StartCoroutine(WaitAndGoPressAndHold());
            }
            else
            {
                // A press-down while an earlier hold was still pending clears it and starts no new
                // timer.
                isHoldInProcess = false;
            }
        }
        else
        {
            if (isAllowCallbakClick)
                onPressUp();
            // Changing the touch id makes a hold timer from this touch fail its id check.
            touchId++;
            isHoldInProcess = false;
        }
    }


    System.Collections.IEnumerator WaitAndGoPressAndHold()
    {
        isHoldInProcess = true;
        yield return new WaitForSeconds(holdDelay);

        // Fires only if the same touch is still down, undragged, after holdDelay.
        if (isHoldInProcess && _pressed && (currenttouch == touchId) && onPressAndHold != null && isAllowCallbakClick)
            onPressAndHold();

        _pressed = false;
        isHoldInProcess = false;
    }
}
