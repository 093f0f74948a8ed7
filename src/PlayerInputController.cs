/*
 * Turns touch gestures and the W/A/S/D keys into buffered movement commands for the player
 * singleton. Each gesture handler stores one command with a lifetime in seconds, replacing any
 * earlier pending one, and tries it straight away. CheckCommand retries it from Update, which also
 * counts the lifetime down, and from LateUpdate, but past its guard at most once per frame. The
 * command is dropped once the player performs it or once its lifetime reaches zero. Press down and
 * press up skip the buffer and set the player's pressed state, sitting or standing directly.
 */
using System;
using static Enums;
using UnityEngine;

public class PlayerInputController : MonoBehaviour
{
    /// <summary>
    /// CheckCommand treats none as no command. No handler here stores DoubleTap, because the
    /// double-tap handler stores Tap.
    /// </summary>
    public enum InputCommandType
    {
        none,
        Tap,
        DoubleTap,
        SwipeLeft,
        SwipeRight,
        SwipeUp,
        SwipeDown
    }

    /// <summary>
    /// Starts as an empty lambda so it has a target before any listener subscribes. CheckCommand
    /// raises it with the gesture that caused a jump or crouch, except for swipe up.
    /// </summary>
    public static Action<Enums.HintObject> onJumpAction = a => { };

    /// <summary>
    /// One buffered gesture and its remaining lifetime. timeLife stays mutable because CheckCommand
    /// counts it down in place.
    /// </summary>
    public class InputCommand
    {
        public PlayerInputController.InputCommandType type;

        public float timeLife;

        public InputCommand(PlayerInputController.InputCommandType type, float timeLife)
        {
            this.type = type;
            this.timeLife = timeLife;
        }
    }

    private PlayerInputController.InputCommand currentCommand;

    /// <summary>
    /// Frame number of the last check that got past the guard. It stops a second check, and a
    /// second countdown, within one frame.
    /// </summary>
    private int checkCommandFrame;

    /// <summary>
    /// Tap and swipe up use the configurable cache life from SettingsManager. Side swipes are fixed
    /// at 0.5 s and swipe down at 2 s.
    /// </summary>
    private float TapTTL
    {
        get
        {
            return SettingsManager.Instance.CacheCommandLife;
        }
    }

    private float SwipeLeftTTL
    {
        get
        {
            return 0.5f;
        }
    }

    private float SwipeRightTTL
    {
        get
        {
            return 0.5f;
        }
    }

    private float SwipeUpTTL
    {
        get
        {
            return SettingsManager.Instance.CacheCommandLife;
        }
    }

    private float SwipeDownTTL
    {
        get
        {
            return 2f;
        }
    }

    /// <summary>
    /// Handlers subscribe here and unsubscribe in OnDisable, so a disabled controller gets no
    /// gestures.
    /// </summary>
    private void OnEnable()
    {
        EventsController.onClickAction += this.OnTap;
        EventsController.onDoubleClickAction += this.OnDoubleTap;
        EventsController.onLeftSwipeAction += this.OnSwipeLeft;
        EventsController.onRightSwipeAction += this.OnSwipeRight;
        EventsController.onUpSwipeAction += this.OnSwipeUp;
        EventsController.onDownSwipeAction += this.OnSwipeDown;
        EventsController.onPressDown += this.OnPressDown;
        EventsController.onPressUp += this.OnPressUp;
    }

    private void OnDisable()
    {
        EventsController.onClickAction -= this.OnTap;
        EventsController.onDoubleClickAction -= this.OnDoubleTap;
        EventsController.onLeftSwipeAction -= this.OnSwipeLeft;
        EventsController.onRightSwipeAction -= this.OnSwipeRight;
        EventsController.onUpSwipeAction -= this.OnSwipeUp;
        EventsController.onDownSwipeAction -= this.OnSwipeDown;
        EventsController.onPressUp -= this.OnPressUp;
        EventsController.onPressDown -= this.OnPressDown;
    }

    private void Update()
    {
        // Runs before the keyboard checks. If a buffered command was checked here, a key pressed
        // in the same frame is first tried in the next frame's Update, because the frame guard
        // blocks both the handler's check and LateUpdate's.
        this.CheckCommand(true);

        // W, A, D and S stand in for the four swipes. The else-if chain takes at most one key per
        // frame.
        if (Input.GetKeyDown("w"))
        {
            this.OnSwipeUp(true);
        }
        else if (Input.GetKeyDown("a"))
        {
            this.OnSwipeLeft();
        }
        else if (Input.GetKeyDown("d"))
        {
            this.OnSwipeRight();
        }
        else if (Input.GetKeyDown("s"))
        {
            this.OnSwipeDown();
        }
    }

    public void OnTestTap()
    {
        this.OnTap();
    }

    private void LateUpdate()
    {
        // Checks without shortening the lifetime. The frame guard skips it whenever an earlier
        // check ran this frame.
        this.CheckCommand(false);
    }

    private void OnTap()
    {
        DebugConsole.Instance.AddedCommand("Tap");
        // Overwrites any pending command, so only the latest gesture is kept.
        this.currentCommand = new InputCommand(InputCommandType.Tap, TapTTL);

        CheckCommand();
    }

    private void OnDoubleTap()
    {
        DebugConsole.Instance.AddedCommand("DoubleTap");
        // Stored as a plain Tap, so a double tap acts the same as a single tap.
        this.currentCommand = new InputCommand(InputCommandType.Tap, TapTTL);

        CheckCommand();
    }

    private void OnSwipeLeft()
    {
        DebugConsole.Instance.AddedCommand("SwipeLeft");
        this.currentCommand = new InputCommand(
            InputCommandType.SwipeLeft,
            SwipeLeftTTL
        );

        CheckCommand();
    }

    private void OnSwipeRight()
    {
        DebugConsole.Instance.AddedCommand("SwipeRight");
        this.currentCommand = new InputCommand(
            InputCommandType.SwipeRight,
            SwipeRightTTL
        );

        CheckCommand();
    }

    private void OnSwipeUp(bool test)
    {
        DebugConsole.Instance.AddedCommand("SwipeUp");
        this.currentCommand = new InputCommand(
            InputCommandType.SwipeUp,
            SwipeUpTTL
        );

        CheckCommand();
    }

    private void OnSwipeDown()
    {
        DebugConsole.Instance.AddedCommand("SwipeDown");
        this.currentCommand = new InputCommand(
            InputCommandType.SwipeDown,
            SwipeDownTTL
        );

        CheckCommand();
    }

    private void OnPressUp()
    {
        PlayerController player = PlayerController.Instance;

        // The pressed flag clears first. Standing up is skipped while the current platform is part
        // of an attacker.
        player.isPressed = false;

        if (!player.IsCurrentPlatformPartOfAttacker())
        {
            player.StandUp();
        }
    }

    private void OnPressDown()
    {
        PlayerController player = PlayerController.Instance;

        player.isPressed = true;

        // The pressed flag is set either way, but sitting down only starts from idle.
        if (player.isIdle)
        {
            player.SitDown();
        }
    }

    private void CheckCommand(bool update = false)
    {
        // Returns early when there is no command or a none command, and on a second check within
        // the same frame.
        if (this.currentCommand == null
            || this.currentCommand.type == InputCommandType.none
            || Time.frameCount == this.checkCommandFrame)
        {
            return;
        }

        this.checkCommandFrame = Time.frameCount;

        if (update)
        {
            // Only Update passes true, so the lifetime drops by one frame's time per frame. For
            // example, a blocked 0.5 s side swipe at 60 fps lasts about 30 frames.
            this.currentCommand.timeLife -= Time.deltaTime;
        }

        PlayerController player = PlayerController.Instance;

        if (this.currentCommand.type == InputCommandType.Tap)
        {
            // A tap jumps in the current platform's direction: right on a right-facing platform
            // and left otherwise.
            var direction = player.GetCurrentPlatformDirection() == PlatformDirection.Right ? PlayerController.JumpDirection.Right : PlayerController.JumpDirection.Left;

            // All three player checks must pass. If any fails, the command stays buffered for
            // later frames.
            if (player.CanJump(direction) && player.IsAllowAttackerJump() && player.IsAllowDoubleJumpPrevious())
            {
                player.Jump(direction);

                onJumpAction?.Invoke(Enums.HintObject.tap);

                this.currentCommand = null;
            }
        }
        else if (this.currentCommand.type == InputCommandType.SwipeLeft)
        {
            if (player.CanJump(PlayerController.JumpDirection.Left) && player.IsAllowAttackerJump() && player.IsAllowDoubleJumpPrevious())
            {
                player.Jump(PlayerController.JumpDirection.Left);

                onJumpAction?.Invoke(Enums.HintObject.swipeLeft);

                this.currentCommand = null;
            }
        }
        else if (this.currentCommand.type == InputCommandType.SwipeRight)
        {
            if (player.CanJump(PlayerController.JumpDirection.Right) && player.IsAllowAttackerJump() && player.IsAllowDoubleJumpPrevious())
            {
                player.Jump(PlayerController.JumpDirection.Right);

                onJumpAction?.Invoke(Enums.HintObject.swipeRight);

                this.currentCommand = null;
            }
        }
        else if (this.currentCommand.type == InputCommandType.SwipeUp)
        {
            // Swipe up jumps without raising onJumpAction.
            if (player.CanJump(PlayerController.JumpDirection.Up) && player.IsAllowAttackerJump() && player.IsAllowDoubleJumpPrevious())
            {
                player.Jump(PlayerController.JumpDirection.Up);

                this.currentCommand = null;
            }
        }
        else if (this.currentCommand.type == InputCommandType.SwipeDown)
        {
            // Swipe down uses the crouch check instead of the three jump checks.
            if (player.CanCrouch())
            {
                player.Crouch();

                onJumpAction?.Invoke(Enums.HintObject.swipeDown);

                this.currentCommand = null;
            }
        }

        // Expiry is tested after the attempt, so a command whose lifetime just reached zero still
        // gets one last try in that frame.
        if (this.currentCommand != null
            && this.currentCommand.timeLife <= 0f)
        {
            this.currentCommand = null;
        }
    }
}
