/*
 * Moves and turns the camera rig so it follows the player from platform to platform. Position
 * changes go through shadowTweenPosition and yaw changes through shadowTweenRotation.
 * OnActivateEvent subscribes to level start and every input gesture, and OnDestroy removes those
 * handlers. Each game start runs Init, which restores the pose captured in Awake and resets the
 * inner camera offset. FollowCamera picks a target point and a signed yaw from PlayerController
 * state and from the destination platform's role in a switcher. Every input gesture also plays a
 * one-time downward dip of the inner camera through cameraTweenPostition.
 */
using UnityEngine;

public class CameraController : Singleton<CameraController>
{
    public ShadowTweenPosition shadowTweenPosition;
    public ShadowTweenRotation shadowTweenRotation;
    /// <summary>
    /// Height added above a target point. FollowCharacterInSwitch uses half of it, so the default
    /// of 8 becomes 4.
    /// </summary>
    public float destHeihgt = 8f;
    public int distanationR = 1;
    public float distanationAngle = 10f;
    public AnimationCurve linearCurve;
    public AnimationCurve fallCurve;
    /// <summary>
    /// Captured once in Awake and written back by Init at every game start, so each run begins from
    /// the same pose.
    /// </summary>
    private Vector3 defaultStartPositionVector3;
    private Vector3 defaultStartRotationVector3;
    /// <summary>
    /// Tween durations in seconds. FollowCamera and the FollowCharacter methods choose among them
    /// by case; the fall values are longer because those turns include a full extra revolution.
    /// </summary>
    public float timeFollow = 0.8f;
    public float timeFollowInSwitch = 0.8f;
    public float timeFollowAndSwitch = 0.7f;
    public float timeFollowFall = 1.8f;
    public float timeRotate = 0.5f;
    public float timeRotateInSwitch = 0.8f;
    public float timeRotateAndSwitch = 0.8f;
    public float timeRotateFailSwitch = 0.7f;
    public float timeRotationFall = 1.4f;
    [SerializeField]
    private Camera cameraTarget;
    public TweenPosition cameraTweenPostition;

    /// <summary>
    /// Gates the camera dip. OnClik clears it after one dip, and only AllowTween sets it again.
    /// </summary>
    private bool isAllowTween = true;

    /// <summary>
    /// Duration of the camera dip, in seconds.
    /// </summary>
    private float time = 0.7f;

    private void Awake()
    {
        base.Awake();

        // Pose recorded before any following happens, so Init can restore it.
        defaultStartPositionVector3 = transform.position;
        defaultStartRotationVector3 = transform.eulerAngles;
    }

    public void OnActivateEvent()
    {
        LevelController.onGameStartAction += OnGameStartAction;
        // Every gesture, including press down and press up, goes to the same dip handler, so any
        // touch can start the dip.
        EventsController.onClickAction += OnClik;
        EventsController.onDoubleClickAction += OnClik;
        EventsController.onLeftSwipeAction += OnClik;
        EventsController.onRightSwipeAction += OnClik;
        EventsController.onUpSwipeAction += OnClik;
        EventsController.onDownSwipeAction += OnClik;
        EventsController.onPressAndHold += OnClik;
        EventsController.onPressDown += OnClik;
        EventsController.onPressUp += OnClik;

        LevelController.onGameOverAction += (Enums.DeathType type) => { };
    }

    public void OnDestroy()
    {
        LevelController.onGameStartAction -= OnGameStartAction;
        EventsController.onClickAction -= OnClik;
        EventsController.onDoubleClickAction -= OnClik;
        EventsController.onLeftSwipeAction -= OnClik;
        EventsController.onRightSwipeAction -= OnClik;
        EventsController.onUpSwipeAction -= OnClik;
        EventsController.onDownSwipeAction -= OnClik;
        EventsController.onPressAndHold -= OnClik;
        EventsController.onPressDown -= OnClik;
        EventsController.onPressUp -= OnClik;
    }

    /// <summary>
    /// Rotation is stopped and any SpringPosition or SpringRotation component is removed before the
    /// pose is reset, so nothing keeps moving the transform away from the restored pose.
    /// </summary>
    private void Init()
    {
        shadowTweenRotation.StopRotation();
        if (GetComponent<SpringPosition>() != null)
        {
            Destroy(GetComponent<SpringPosition>());
        }


        if (GetComponent<SpringRotation>() != null)
        {
            Destroy(GetComponent<SpringRotation>());
        }

        transform.position = defaultStartPositionVector3;
        transform.eulerAngles = defaultStartRotationVector3;

        InitializeStartPosition();
    }

    /// <summary>
    /// Three cases are handled: the player is falling, there is no destination platform, or there
    /// is a normal move to dest. isRight sets the sign of the yaw; isJumpPrevious shortens the turn
    /// and can switch it to the fall camera point.
    /// </summary>
    public void FollowCamera(Platform dest, Vector3 destinationPositinon, bool isRight, bool isFall = false, bool isJumpPrevious = false)
    {
        // After a previous jump, the dip tween is disabled, which freezes the inner camera
        // wherever the dip had reached.
        if (PlayerController.Instance.isPlayerJumpPrevious)
        {
            cameraTweenPostition.enabled = false;
        }

        if (PlayerController.Instance.isFalling)
        {
            // When falling, the camera aims above the platform's own position rather than its
            // camera point. StartMove picks fallCurve because isFalling is set. Every rotation in
            // this branch passes isFall true and adds or subtracts 360, giving a full spin plus
            // the correction.
            StartMove(GetPositionHeight(dest.transform.position), timeFollowFall);
            float angleFall = GetAngle(dest.cameraPointTransform, isRight);

            if (dest.isPlatformSwitcher)
            {
                // Forward vectors are flattened to XZ so only yaw is compared. Cross(a, b).y is
                // negative when b lies counter-clockwise of a, seen from above.
                Vector3 destLocalVector3 = new Vector3(dest.cameraPointTransform.forward.x, 0f, dest.cameraPointTransform.forward.z);

                if (dest.cameraFallPointTransform != null)
                {
                    destLocalVector3 = new Vector3(dest.cameraFallPointTransform.forward.x, 0f, dest.cameraFallPointTransform.forward.z);
                    angleFall = GetAngle(dest.cameraFallPointTransform, isRight);
                }

                Vector3 localForward = new Vector3(transform.forward.x, 0f, transform.forward.z);

                // The four sub-cases pick between 360 plus and 360 minus the gap, and they choose
                // the spin direction. Example: angleFall = -30 on the start platform with cross y
                // < 0 gives -(30 + 360) = -390; with cross y >= 0 it gives -(-30 + 360) = -330.
                if (angleFall < 0)
                {
                    if (dest.switcher.startPlatform == dest)
                    {
                        if (Vector3.Cross(localForward, destLocalVector3).y < 0)
                        {
                            StartRotation(-(-angleFall + 360f), timeRotationFall, true);
                        }
                        else
                        {
                            StartRotation(-(angleFall + 360f), timeRotationFall, true);
                        }
                    }
                    else
                    {
                        if (Vector3.Cross(localForward, destLocalVector3).y < 0)
                        {
                            StartRotation(angleFall + 360f, timeRotationFall, true);
                        }
                        else
                        {
                            StartRotation(-angleFall + 360f, timeRotationFall, true);
                        }
                    }
                }
                else
                {
                    if (dest.switcher.startPlatform == dest)
                    {
                        if (Vector3.Cross(localForward, destLocalVector3).y < 0)
                        {
                            StartRotation(-(angleFall + 360f), timeRotationFall, true);
                        }
                        else
                        {
                            StartRotation(-(-angleFall + 360f), timeRotationFall, true);
                        }
                    }
                    else
                    {
                        if (Vector3.Cross(localForward, destLocalVector3).y < 0)
                        {
                            StartRotation(-angleFall + 360f, timeRotationFall, true);
                        }
                        else
                        {
                            StartRotation(angleFall + 360f, timeRotationFall, true);
                        }
                    }
                }
            }
            else
            {
                // When the fall target is not a switcher, the rotation's sign comes from isRight.
                // Example: with a gap of 20 and isRight true, cross y < 0 gives -380 and otherwise
                // -340.
                if (isRight)
                {
                    Vector3 destLocalVector3 = new Vector3(dest.cameraPointTransform.forward.x, 0f, dest.cameraPointTransform.forward.z);
                    Vector3 localForward = new Vector3(transform.forward.x, 0f, transform.forward.z);
                    if (Vector3.Cross(localForward, destLocalVector3).y < 0)
                    {
                        StartRotation(-(360f + Vector3.Angle(destLocalVector3, localForward)), timeRotationFall, true);
                    }
                    else
                    {
                        StartRotation(-(360f - Vector3.Angle(destLocalVector3, localForward)), timeRotationFall, true);
                    }
                }
                else
                {
                    Vector3 destLocalVector3 = dest.cameraPointTransform.forward;
                    destLocalVector3.y = 0f;
                    Vector3 localForward = new Vector3(transform.forward.x, 0f, transform.forward.z);
                    if (Vector3.Cross(localForward, destLocalVector3).y < 0)
                    {
                        // Here angleFall is positive because GetAngle was called with isRight
                        // false. A gap of 20 therefore gives 340 or 380.
                        StartRotation(360f - angleFall, timeRotationFall, true);
                    }
                    else
                    {
                        StartRotation(360f + angleFall, timeRotationFall, true);
                    }
                }
            }
        }
        else if (dest == null)
        {
            // The running rotation is stopped first, because StartRotation ignores requests while
            // shadowTweenRotation reports isUpdateInProcess.
            shadowTweenRotation.StopRotation();

            Transform currentPlatformRotationTransform = PlayerController.Instance.GetCurrentPlatformRotation();

            if (currentPlatformRotationTransform != null)
            {
                // A quick 0.3 s turn toward the current platform's rotation transform, with the
                // direction flag inverted.
                StartRotation(GetAngle(PlayerController.Instance.GetCurrentPlatformRotation(), !isRight), 0.3f, false);
            }
            else
            {
                // With no rotation transform, the camera falls back to following the player at
                // half height.
                FollowCharacterInSwitch(PlayerController.Instance.transform, PlayerController.Instance.GetCurrentPlatformDirection() == Enums.PlatformDirection.Right);
            }
        }
        else
        {
            // A normal move goes to the platform's camera point, destHeihgt above it.
            StartMove(GetPositionHeight(dest.cameraPointTransform.position), timeFollow);

            if (dest.isPlatformSwitcher)
            {
                if (dest.switcher.endPlatform == dest)
                {
                    if (isJumpPrevious)
                    {
                        // After a previous jump onto a switcher's end platform, the camera aims at
                        // the fall camera point. The turn uses timeRotate - 0.1, which is 0.4 s
                        // with the defaults.
                        StartRotation(GetAngle(dest.cameraFallPointTransform, isRight), timeRotate - 0.1f, false);
                    }
                    else
                    {
                        StartRotation(GetAngle(dest.cameraPointTransform, !isRight), timeRotate, false);
                    }
                }
                else if (dest.switcher.startPlatform == dest)
                {
                    // When the player is already on the end platform and heads back to the start
                    // platform, the camera turns toward the switcher's camera point.
                    if (PlayerController.Instance.currentPlatform == dest.switcher.endPlatform)
                    {
                        shadowTweenRotation.StopRotation();
                        StartRotation(GetAngle(dest.switcher.cameraPopint, !isRight), timeRotateInSwitch, false);
                    }
                    else
                    {
                        // Otherwise the camera follows the switcher's camera point at half height;
                        // isRight is true when the platform direction is Left.
                        FollowCharacterInSwitch(dest.switcher.cameraPopint, dest.platformDirection == Enums.PlatformDirection.Left);
                    }
                }
            }
            else
            {
                if (isJumpPrevious)
                {
                    // Only a platform that is the end of a switcher uses its fall camera point;
                    // other platforms use their normal camera point.
                    if (dest.switcher != null && dest.switcher.endPlatform == dest)
                    {
                        StartRotation(GetAngle(dest.cameraFallPointTransform, isRight), timeRotate - 0.1f, false);
                    }
                    else
                    {
                        StartRotation(GetAngle(dest.cameraPointTransform, isRight), timeRotate - 0.1f, false);
                    }
                }
                else
                {
                    StartRotation(GetAngle(dest.cameraPointTransform, isRight), timeRotate, false);
                }
            }
        }
    }

    /// <summary>
    /// The camera moves to half height above dest and turns toward it. The rotation is stopped
    /// first so the new turn is not dropped by StartRotation's guard.
    /// </summary>
    public void FollowCharacterInSwitch(Transform dest, bool isRight)
    {
        StartMove(GetPositionHeight(dest.position, destHeihgt / 2f), timeFollowInSwitch);
        shadowTweenRotation.StopRotation();
        StartRotation(GetAngle(dest, isRight), timeRotateInSwitch);
    }

    public void FollowChatacterAndSwitch(Transform dest, bool isRight)
    {
        StartMove(GetPositionHeight(dest.position), timeFollowAndSwitch);
        StartRotation(GetAngle(dest, isRight), timeRotateAndSwitch);
    }

    /// <summary>
    /// Only the yaw changes; the camera position is left where it is.
    /// </summary>
    public void FollowFailCharacterInSwitch(Transform dest, bool isRight)
    {
        StartRotation(GetAngle(dest, isRight), timeRotateFailSwitch);
    }

    /// <summary>
    /// Vector3.Angle gives an unsigned gap from 0 to 180 between the flattened forwards, and the
    /// caller's isRight supplies the sign. Example: the camera faces +Z and dest faces +X, giving
    /// 90, or -90 when isRight is true.
    /// </summary>
    private float GetAngle(Transform destTransform, bool isRight)
    {
        Vector3 destLocalVector3 = new Vector3(destTransform.forward.x, 0f, destTransform.forward.z);
        Vector3 localForward = new Vector3(transform.forward.x, 0f, transform.forward.z);

        return isRight ? -Vector3.Angle(destLocalVector3, localForward) : Vector3.Angle(destLocalVector3, localForward);
    }

    /// <summary>
    /// Unlike GetAngle, this returns -gap only when isRight is true and cross y &lt; 0. Otherwise
    /// it returns +gap for isRight and -gap for not isRight.
    /// </summary>
    private float GetAngleSecond(Transform destTransform, bool isRight)
    {
        Vector3 destLocalVector3 = new Vector3(destTransform.forward.x, 0f, destTransform.forward.z);
        Vector3 localForward = new Vector3(transform.forward.x, 0f, transform.forward.z);

        if (Vector3.Cross(localForward, destLocalVector3).y < 0 && isRight)
        {
            return isRight ? -Vector3.Angle(destLocalVector3, localForward) : Vector3.Angle(destLocalVector3, localForward);
        }

        return !isRight ? -Vector3.Angle(destLocalVector3, localForward) : Vector3.Angle(destLocalVector3, localForward);
    }

    private Vector3 GetPositionHeight(Vector3 position, float height)
    {
        return new Vector3(position.x, position.y + height, position.z);
    }

    private Vector3 GetPositionHeight(Vector3 position)
    {
        return new Vector3(position.x, position.y + destHeihgt, position.z);
    }

    /// <summary>
    /// The easing curve is chosen from isFalling at the moment the tween starts.
    /// </summary>
    private void StartMove(Vector3 position, float timeOfMove)
    {
        if (PlayerController.Instance.isFalling)
        {
            shadowTweenPosition.StartTween(position, timeOfMove, fallCurve);
        }
        else
        {
            shadowTweenPosition.StartTween(position, timeOfMove, linearCurve);
        }
    }

    public void StopMoveRotation()
    {
        StopMove();
        StopRotation();
    }

    public void StopMove()
    {
        shadowTweenPosition.StopMove();
    }

    public void StopRotation()
    {
        shadowTweenRotation.StopRotation();
    }

    /// <summary>
    /// A request made while a rotation is running is discarded, not queued. FinishRotation is
    /// assigned again before each start.
    /// </summary>
    private void StartRotation(float angle, float timeOfRotation, bool isFall = false)
    {
        if (!shadowTweenRotation.isUpdateInProcess)
        {
            shadowTweenRotation.FinishRotation = DisableMotionBlur;
            shadowTweenRotation.StartRotation(angle, timeOfRotation, isFall);
        }
    }

    public void DisableMotionBlur()
    {
    }

    public void OnGameStartAction()
    {
        Init();
    }

    /// <summary>
    /// The debug buttons are drawn only while SettingsDebugView.fpsActivate is set. They change
    /// Time.timeScale, add 10 coins, or unlock every character.
    /// </summary>
    private void OnGUI()
    {
        if (SettingsDebugView.fpsActivate)
        {
            if (GUI.Button(new Rect(300, 0, 150, 40), "Time 1 "))
            {
                Time.timeScale = 1;
            }

            if (GUI.Button(new Rect(300, 40, 150, 40), "Time 0.5 "))
            {
                Time.timeScale = 0.5f;
            }

            if (GUI.Button(new Rect(300, 80, 150, 40), "Time 0.2 "))
            {
                Time.timeScale = 0.2f;
            }

            if (GUI.Button(new Rect(300, 120, 150, 40), "Added 10 crystal "))
            {
                CoinsController.Instance.WinCoins(10);
            }
            if (GUI.Button(new Rect(300, 160, 150, 40), "Anlock all character "))
            {
                CharactersConfig.Instance.UnlockAllCharacter();
            }
        }
    }
    public void OnEnable()
    {
    }

    public void AllowTween()
    {
        isAllowTween = true;
    }

    public void DeniedTween()
    {
        isAllowTween = false;
    }

    /// <summary>
    /// The inner camera sits 1.3 up and CameraDistance behind along local -Z, which is the starting
    /// point the dip tween moves down from.
    /// </summary>
    public void InitializeStartPosition()
    {
        cameraTarget.transform.localPosition = new Vector3(0f, 1.3f, -SettingsManager.Instance.CameraDistance);
    }

    /// <summary>
    /// Adapts gesture events that carry a bool; the value is ignored.
    /// </summary>
    private void OnClik(bool test)
    {
        OnClik();
    }

    /// <summary>
    /// The dip tweens the inner camera from y = 1.3 to y = 0 while keeping x and z. Example: (0,
    /// 1.3, -6) goes to (0, 0, -6) over 0.7 s. Disabling the tween, setting its values, calling
    /// ResetToBeginning and then enabling it restarts the tween from its start even if it was
    /// already playing.
    /// </summary>
    private void OnClik()
    {
        if (isAllowTween)
        {
            isAllowTween = !isAllowTween;

            Vector3 fromPosition = cameraTarget.transform.localPosition;
            Vector3 toPosition = fromPosition;
            toPosition.y = 0f;
            fromPosition.y = 1.3f;

            cameraTweenPostition.enabled = false;
            cameraTweenPostition.from = fromPosition;
            cameraTweenPostition.to = toPosition;
            cameraTweenPostition.duration = time;
            cameraTweenPostition.worldSpace = false;
            cameraTweenPostition.ResetToBeginning();
            cameraTweenPostition.enabled = true;
        }
    }
}
