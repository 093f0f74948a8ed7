/*
 * Drives the character over the linked list LevelBuilder.Instance.activePlatforms, which every
 * tower query searches with Find. Input checks CanJump and calls Jump, which picks a target
 * platform (or none) and hands it to StartJump; JumpCorout moves along an arc and calls Land,
 * which sets currentPlatform, scores the platforms passed and calls the platform's hooks. A jump
 * onto nothing, or OnGameOverAction from outside, reports the death to LevelController and starts
 * FallCorout. SetCharacter must run first, since StartGame and the actions use its animator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The climbing character. A jump goes to the next platform of the tower when its direction is the one that
// platform was laid in; on a switcher's first platform the other direction leads off its open end (a fall),
// anywhere else it leads back to the previous platform, which eats the character. Up is a jump on the spot.
// While in the air a second jump (a double jump) may go on to the platform after the next.
public class PlayerController : Singleton<PlayerController>
{
    public enum JumpDirection
    {
        Left,
        Right,
        Up
    }

    public static Action onCountChange = () => { };
    public static Action onStartGame = () => { };
    public static Action onPlayerStartFall = () => { };
    /// <summary>
    /// Raised by StartGame, by Land when the platform changes, and by FallCorout when a platform
    /// below catches a fall.
    /// </summary>
    public static Action<Platform> onCurrentPlatformChange = (platform) => { };

    private const string pp_gameCountTotal = "gameCountTotal";
    /// <summary>
    /// Height of one step up the tower; GetJumpPosition adds it to the point that a jump off the
    /// open end aims at.
    /// </summary>
    private const float platformHeightGap = 1.5f;
    /// <summary>
    /// Peak of the jump arc: jumpHeight·4·p·(1−p) is 0 at both ends and exactly 1 unit at p = 0.5.
    /// </summary>
    private const float jumpHeight = 1f;
    /// <summary>
    /// SlowJump sets jumpSpeed to this, so the rest of the running jump goes five times slower (1 /
    /// 0.2).
    /// </summary>
    private const float slowJumpSpeed = 0.2f;
    private const float fallTime = 0.8f;
    private const float fallDepth = 20f;
    /// <summary>
    /// Bounds for GetPlatformBelow: a catching platform lies more than this below the point and
    /// within this distance of it horizontally.
    /// </summary>
    private const float belowTolerance = 0.5f;

    [SerializeField] private PlayerSoundPlay playerSoundPlay;
    [SerializeField] private AudioSource eatAudio;

    /// <summary>
    /// Set by PutCharGameOver and cleared by ResetEatState; while it is set, CanJump refuses and
    /// Land stops right after updating currentPlatform.
    /// </summary>
    public bool isPlayerEat;
    public bool isPressed;
    public bool screenShotDoing;

    public Platform currentPlatform { get; private set; }
    public JumpDirection currentJumpDirection { get; private set; }
    public bool isJumping { get; private set; }
    public bool isFalling { get; private set; }
    public bool isCrouch { get; private set; }
    public bool canDoubleJump { get; private set; }
    public bool isPlayerJumpPrevious { get; private set; }

    private bool isSit;
    private bool isFirstJump;
    /// <summary>
    /// Platform the running jump lands on: the origin for Up, and null for a jump off the open end.
    /// A double jump starts from it.
    /// </summary>
    private Platform jumpTarget;
    private Vector3 jumpEndPosition;
    private float jumpSpeed = 1f;
    /// <summary>
    /// Holds the single jump or fall that is running. StopMoveCoroutine stops only this one, while
    /// StopMoves stops every coroutine on the object.
    /// </summary>
    private Coroutine moveCoroutine;

    private GameObject characterObject;
    private CharacterParticlesSystem characterParticles;
    private CharacterSound characterSound;
    private Animator animator;

    private int _gameCount;

    // games ended in this session
    public int gameCount
    {
        get { return _gameCount; }
        set
        {
            // Only a rise adds to the stored total, by the difference: going from 3 to 4 adds 1 to
            // gameCountTotal, and a reset to 0 leaves the total as it is.
            if (value > _gameCount)
            {
                PlayerPrefs.SetInt(pp_gameCountTotal, gameCountTotal + value - _gameCount);
                PlayerPrefs.Save();
            }
            _gameCount = value;
            onCountChange();
        }
    }

    // games ended ever
    public int gameCountTotal
    {
        get { return PlayerPrefs.GetInt(pp_gameCountTotal, 0); }
    }

    public bool isIdle
    {
        get { return currentPlatform != null && !isJumping && !isFalling && !isPlayerEat && !isCrouch && !isSit; }
    }

    public bool isCharacterSoundInstantiate
    {
        get { return characterSound != null; }
    }

    public CharacterSound CharacterSoundSystem
    {
        get { return characterSound; }
    }

    public CharacterParticlesSystem GetCurrentCharactersLandingParticle()
    {
        return characterParticles;
    }

    public void SetCharacter(GameObject characterPrefab)
    {
        if (characterObject != null)
        {
            Destroy(characterObject);
        }
        // The cached components may be null. characterParticles is null-checked before each use
        // but the animator isn't, so the prefab needs an Animator on itself or a child.
        characterObject = NGUITools.AddChild(gameObject, characterPrefab);
        characterParticles = characterObject.GetComponent<CharacterParticlesSystem>();
        characterSound = characterObject.GetComponent<CharacterSound>();
        animator = characterObject.GetComponentInChildren<Animator>();
        Messenger.Broadcast("UpdateParticle");
    }

    // the level is laid: the character stands on its first platform
    public void StartGame()
    {
        // StopMoves runs first, so no jump, fall or crouch from the last game goes on over the new
        // tower.
        StopMoves();
        canDoubleJump = false;
        screenShotDoing = false;
        // First is the bottom of the tower, as GetCountPlatformUnderPlayer counts from it; the
        // list must not be empty here.
        currentPlatform = LevelBuilder.Instance.activePlatforms.First.Value;
        currentPlatform.ResetScore();
        ResetEatState();
        onCurrentPlatformChange(currentPlatform);
        onStartGame();
    }

    //
    // QUERIES
    //

    public Enums.PlatformDirection GetCurrentPlatformDirection()
    {
        // During a jump the target's direction is reported; with no platform at all, the answer is
        // Right.
        Platform platform = isJumping && jumpTarget != null ? jumpTarget : currentPlatform;
        return platform != null ? platform.platformDirection : Enums.PlatformDirection.Right;
    }

    public Transform GetCurrentPlatformRotation()
    {
        return currentPlatform != null ? currentPlatform.cameraPointTransform : null;
    }

    public Platform GetNextPlatform()
    {
        return GetNextPlatform(currentPlatform);
    }

    public int GetCountPlatformUnderPlayer()
    {
        int count = 0;
        // Walks from First to currentPlatform; if currentPlatform isn't in the list, the loop runs
        // off the end and returns Count.
        for (LinkedListNode<Platform> node = LevelBuilder.Instance.activePlatforms.First; node != null && node.Value != currentPlatform; node = node.Next)
        {
            count++;
        }
        return count;
    }

    public int GetCountPlatformOverPlayer()
    {
        // Platforms above: with 10 in the list and 3 under, 10 − 3 − 1 = 6. A currentPlatform
        // missing from the list gives −1.
        return LevelBuilder.Instance.activePlatforms.Count - GetCountPlatformUnderPlayer() - 1;
    }

    public bool IsCurrentPlatformPartOfAttacker()
    {
        TimedPlatform timedPlatform = currentPlatform as TimedPlatform;
        return timedPlatform != null && timedPlatform.isPartOfAttacker;
    }

    // while the attacker above bites, the character can't act
    public bool IsAllowAttackerJump()
    {
        TimedPlatform timedPlatform = currentPlatform as TimedPlatform;
        return timedPlatform == null || !timedPlatform.isPartOfAttacker || timedPlatform.allowExecuteCommandAttacker;
    }

    // no jump out of a jump back
    public bool IsAllowDoubleJumpPrevious()
    {
        return !(isJumping && isPlayerJumpPrevious);
    }

    public bool CanJump(JumpDirection direction)
    {
        // On the ground any direction passes this check; Jump itself decides whether the jump goes
        // forward, back or off the open end.
        if (currentPlatform == null || isPlayerEat || isFalling || isCrouch)
        {
            return false;
        }
        if (!isJumping)
        {
            return true;
        }
        // In the air only one double jump is allowed. It must go sideways, from a sideways jump
        // that has a target and isn't a jump back.
        if (!canDoubleJump || direction == JumpDirection.Up || currentJumpDirection == JumpDirection.Up || jumpTarget == null || isPlayerJumpPrevious)
        {
            return false;
        }
        // It must lead on to the platform after the target: a jump onto a platform whose next one
        // was laid Left can only be doubled with Left.
        Platform next = GetNextPlatform(jumpTarget);
        return next != null && IsDirectionOf(next, direction);
    }

    public bool CanCrouch()
    {
        return currentPlatform != null && !isJumping && !isFalling && !isPlayerEat && !isCrouch;
    }

    //
    // ACTIONS
    //

    public void Jump(JumpDirection direction)
    {
        // A double jump starts from the running jump's target, not from currentPlatform, which the
        // character hasn't reached yet.
        bool fromAir = isJumping;
        Platform origin = fromAir ? jumpTarget : currentPlatform;
        TimedPlatform attackerPart = fromAir ? null : currentPlatform as TimedPlatform;

        // The running arc stops where it is; the new one starts from this mid-air position, since
        // JumpCorout reads transform.position as its start.
        StopMoveCoroutine();
        isJumping = true;
        isSit = false;
        canDoubleJump = false;
        isFirstJump = !fromAir;
        currentJumpDirection = direction;
        origin.OnJumpStarted();
        animator.SetBool("sit", false);
        animator.SetTrigger("jump");
        playerSoundPlay.PlayJumpSound();
        if (characterParticles != null)
        {
            characterParticles.StartTrailParticleSystem();
        }

        if (direction == JumpDirection.Up)
        {
            // Up lands on the origin itself; Land then scores nothing and shows no hint for it.
            StartJump(origin.destinationTransform.position, origin);
            return;
        }

        bool isRight = direction == JumpDirection.Right;
        Platform next = GetNextPlatform(origin);
        Platform previous = GetPreviousPlatform(origin);
        if (next != null && IsDirectionOf(next, direction))
        {
            isPlayerJumpPrevious = false;
            CameraController.Instance.FollowCamera(next, next.destinationTransform.position, isRight);
            StartJump(next.destinationTransform.position, next);
        }
        else if (previous == null || (origin.isPlatformSwitcher && origin.switcher.startPlatform == origin))
        {
            // off the open end of a switcher (or off the tower's start): nothing underfoot
            Vector3 openEnd = GetJumpPosition(origin, direction);
            CameraController.Instance.FollowCamera(null, openEnd, isRight);
            StartJump(openEnd, null);
        }
        else
        {
            // Marks a jump back: Land skips scoring and hints, and CanJump refuses a double jump
            // out of it.
            isPlayerJumpPrevious = true;
            CameraController.Instance.FollowCamera(previous, previous.destinationTransform.position, isRight, false, true);
            StartJump(previous.destinationTransform.position, previous);
            previous.OnJumpPlayerPrevious();
        }

        // leaving an attacker's part before the attacker has missed: it catches the character in the air
        if (attackerPart != null && attackerPart.isPartOfAttacker && !attackerPart.isAttackerClose && !isPlayerEat)
        {
            attackerPart.StartAttackerAnimation();
        }
    }

    public void Crouch()
    {
        isCrouch = true;
        animator.SetBool("crouch", true);
        currentPlatform.DoSwipeAction();
        // CrouchCorout isn't kept in moveCoroutine, so StopMoveCoroutine leaves a crouch running;
        // only StopMoves ends it early.
        StartCoroutine(CrouchCorout(currentPlatform));
    }

    public void SitDown()
    {
        isSit = true;
        animator.SetBool("sit", true);
    }

    public void StandUp()
    {
        isSit = false;
        animator.SetBool("sit", false);
    }

    // a switcher's open end or an empty platform: the character falls down the tower and the game is over
    public void OnGameOverAction(Enums.DeathType deathType)
    {
        // Runs once per death: a second call while falling or eaten returns here, and
        // LevelController.GameOver has its own guard.
        if (isFalling || isPlayerEat)
        {
            return;
        }
        // This is read before StopMoveCoroutine clears isJumping, so a mid-jump death drops the
        // character under where it was heading, not where it is.
        Vector3 column = isJumping ? jumpEndPosition : transform.position;
        StopMoveCoroutine();
        StopJump();
        jumpTarget = null;
        isFalling = true;
        animator.SetTrigger("fall");
        onPlayerStartFall();
        LevelController.Instance.GameOver(deathType);
        moveCoroutine = StartCoroutine(FallCorout(column));
    }

    // the save-me brings the character back on the platform where it died
    public void SaveMeAction()
    {
        StopMoves();
        // An empty platform can't hold the character, so it steps down to the nearest non-empty
        // one. It stops at the bottom even if that one is empty too.
        while (currentPlatform is EmptyPlatform && GetPreviousPlatform(currentPlatform) != null)
        {
            currentPlatform = GetPreviousPlatform(currentPlatform);
        }
        transform.position = currentPlatform.destinationTransform.position;
        currentPlatform.ExecuteSaveMe();
        // Clears LevelController's game-over guard, so the next death ends the level again;
        // isFalling and isPlayerEat aren't cleared here.
        LevelController.Instance.ContinueGame();
    }

    // the character can play again: at the start of a game, and (called by the platform) once the save-me has played
    public void ResetEatState()
    {
        isPlayerEat = false;
        isFalling = false;
        isPlayerJumpPrevious = false;
        transform.localScale = Vector3.one;
        transform.position = currentPlatform.destinationTransform.position;
        animator.SetBool("dead", false);
    }

    public void CallAfterPlayerWasFallOnPlatform()
    {
        isFalling = false;
        animator.SetTrigger("standUp");
    }

    public void PutCharGameOver()
    {
        // Clearing isFirstJump too keeps a running jump from opening a double jump on its next
        // frame.
        isPlayerEat = true;
        canDoubleJump = isFirstJump = false;
        animator.SetBool("dead", true);
    }

    public void PlayEatAudio()
    {
        eatAudio.PlayEffect(true);
        animator.SetBool("dead", true);
    }

    public void ResetSoundPitch()
    {
        playerSoundPlay.ResetPitchAudio();
    }

    public void SlowJump()
    {
        // Acts from the next frame of the running jump; the next StartJump puts the speed back to
        // 1.
        jumpSpeed = slowJumpSpeed;
    }

    public void StopJump()
    {
        // Ends the double-jump window and the trail but not the arc: isJumping and moveCoroutine
        // stay as they are.
        canDoubleJump = isFirstJump = false;
        if (characterParticles != null)
        {
            characterParticles.StopTrailParticleSystem();
        }
    }

    public void StopJumpCoroutine()
    {
        StopMoveCoroutine();
    }

    public void StopMove()
    {
        StopMoveCoroutine();
    }

    public void StartScaleToZero(float time = 0.2f)
    {
        StartCoroutine(ScaleToZeroCorout(time));
    }

    // stops whatever the character does and puts it back on its platform
    public void ForceStop()
    {
        StopMoves();
        isPlayerJumpPrevious = false;
        canDoubleJump = false;
        if (currentPlatform != null)
        {
            transform.position = currentPlatform.destinationTransform.position;
        }
    }

    //
    // MOVES
    //

    private void StartJump(Vector3 position, Platform target)
    {
        jumpTarget = target;
        jumpEndPosition = position;
        jumpSpeed = 1f;
        moveCoroutine = StartCoroutine(JumpCorout(position, target));
    }

    // every coroutine stopped: no jump, crouch or sitting goes on
    private void StopMoves()
    {
        StopAllCoroutines();
        moveCoroutine = null;
        isJumping = false;
        isCrouch = false;
        isSit = false;
        jumpTarget = null;
        jumpSpeed = 1f;
    }

    private void StopMoveCoroutine()
    {
        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
            moveCoroutine = null;
        }
        isJumping = false;
    }

    private IEnumerator JumpCorout(Vector3 to, Platform target)
    {
        Vector3 from = transform.position;
        float jumpTime = SettingsManager.Instance.settings.PlayerJumpTime;
        float progress = 0f;
        while (progress < 1f)
        {
            // Yielding first leaves the character in place on the start frame, so every jump takes
            // at least one frame.
            yield return null;
            // a jump from a platform can be doubled once it is under way (not in the frame it starts)
            if (isFirstJump)
            {
                isFirstJump = false;
                canDoubleJump = true;
            }
            // Example: with jumpTime 0.5 s at 60 fps, each frame adds about 0.033, so the arc
            // takes about 30 frames; Min makes the last step end exactly at 1.
            progress = Mathf.Min(1f, progress + Time.deltaTime * jumpSpeed / jumpTime);
            transform.position = Vector3.Lerp(from, to, progress) + Vector3.up * (jumpHeight * 4f * progress * (1f - progress));
        }
        // Cleared before Land, because a fall started there calls StopMoveCoroutine, which would
        // otherwise stop this very coroutine.
        moveCoroutine = null;
        isJumping = false;
        Land(target);
    }

    private void Land(Platform target)
    {
        StopJump();
        // Nothing to land on: a jump off the open end becomes a FALL death.
        if (target == null)
        {
            OnGameOverAction(Enums.DeathType.FALL);
            return;
        }

        Platform from = currentPlatform;
        currentPlatform = target;
        jumpTarget = null;
        if (target != from)
        {
            onCurrentPlatformChange(target);
        }
        // Eaten in the air: currentPlatform is updated, but no landing, score or hint follows.
        if (isPlayerEat)
        {
            return;
        }

        animator.SetTrigger("land");
        if (characterParticles != null)
        {
            characterParticles.PlayIdleParticleSystem();
        }
        // Only forward jumps score; an Up jump, a jump back or a landing on an empty platform
        // scores nothing.
        if (currentJumpDirection != JumpDirection.Up && !isPlayerJumpPrevious && !(target is EmptyPlatform))
        {
            CountPlatformsPassed(from, target);
        }
        target.OnPlayerLand();
        // The flags are read again after OnPlayerLand, so a hint runs only if the character still
        // stands once that call returns.
        if (!isPlayerEat && !isFalling && currentJumpDirection != JumpDirection.Up && !isPlayerJumpPrevious)
        {
            target.ExecuteHint();
        }
        isPlayerJumpPrevious = false;
    }

    // every platform passed on the way up, the one jumped over too, scores once; the tower grows and
    // is taken down below as the character climbs
    private void CountPlatformsPassed(Platform from, Platform to)
    {
        // Example: a double jump from A over B to C, with both B and C marked scoreIncrement, adds
        // 2.
        LinkedListNode<Platform> node = LevelBuilder.Instance.activePlatforms.Find(from);
        if (node == null)
        {
            return;
        }
        for (node = node.Next; node != null; node = node.Next)
        {
            Platform platform = node.Value;
            if (platform.scoreIncrement)
            {
                platform.ResetScore();
                Singleton<ScoreManager>.Instance.IncrementScore();
                LinkedListNode<Platform> destinationNode = node;
                LevelBuilder.Instance.RemovePlatformOverPlayer(ref destinationNode);
            }
            if (platform == to)
            {
                break;
            }
        }
    }

    private IEnumerator FallCorout(Vector3 column)
    {
        // A platform under the column catches the fall; otherwise the character drops fallDepth
        // (20) units.
        Platform below = GetPlatformBelow(column);
        Vector3 from = transform.position;
        Vector3 to = below != null ? below.destinationTransform.position : column + Vector3.down * fallDepth;
        if (below != null)
        {
            currentPlatform = below;
            onCurrentPlatformChange(below);
            CameraController.Instance.FollowCamera(below, to, GetCurrentPlatformDirection() == Enums.PlatformDirection.Right, true);
        }

        float progress = 0f;
        while (progress < 1f)
        {
            yield return null;
            progress = Mathf.Min(1f, progress + Time.deltaTime / fallTime);
            // progress² eases in: halfway through fallTime, at 0.4 s, a quarter of the drop is
            // done.
            transform.position = Vector3.Lerp(from, to, progress * progress);
        }
        moveCoroutine = null;
    }

    private IEnumerator CrouchCorout(Platform platform)
    {
        yield return new WaitForSeconds(platform.crouchDuration);
        while (isPressed)
        {
            yield return null;
        }
        isCrouch = false;
        animator.SetBool("crouch", false);
        platform.OnPressUp();
    }

    private IEnumerator ScaleToZeroCorout(float time)
    {
        Vector3 from = transform.localScale;
        float progress = 0f;
        while (progress < 1f)
        {
            yield return null;
            progress = time > 0f ? Mathf.Min(1f, progress + Time.deltaTime / time) : 1f;
            transform.localScale = Vector3.Lerp(from, Vector3.zero, progress);
        }
    }

    //
    // TOWER
    //

    private Platform GetNextPlatform(Platform platform)
    {
        // LinkedList.Find searches from the head, so each call walks the tower; a platform not in
        // the list has no next.
        LinkedListNode<Platform> node = platform != null ? LevelBuilder.Instance.activePlatforms.Find(platform) : null;
        return node != null && node.Next != null ? node.Next.Value : null;
    }

    private Platform GetPreviousPlatform(Platform platform)
    {
        LinkedListNode<Platform> node = platform != null ? LevelBuilder.Instance.activePlatforms.Find(platform) : null;
        return node != null && node.Previous != null ? node.Previous.Value : null;
    }

    // a platform is reached by jumping the way it was laid (right turns the tower by -angleGap)
    private bool IsDirectionOf(Platform platform, JumpDirection direction)
    {
        return platform.platformDirection == (direction == JumpDirection.Right ? Enums.PlatformDirection.Right : Enums.PlatformDirection.Left);
    }

    // where a platform laid from origin in that direction would stand
    private Vector3 GetJumpPosition(Platform origin, JumpDirection direction)
    {
        float angle = direction == JumpDirection.Right ? -LevelBuilder.Instance.angleGap : LevelBuilder.Instance.angleGap;
        Vector3 axis = origin.transform.position;
        Vector3 offset = origin.destinationTransform.position - axis;
        return axis + Quaternion.Euler(0f, angle, 0f) * offset + Vector3.up * platformHeightGap;
    }

    // the highest platform right under that point, if any
    private Platform GetPlatformBelow(Vector3 point)
    {
        Platform below = null;
        foreach (Platform platform in LevelBuilder.Instance.activePlatforms)
        {
            if (platform is EmptyPlatform || !platform.gameObject.activeInHierarchy)
            {
                continue;
            }
            Vector3 delta = platform.destinationTransform.position - point;
            // A match lies more than 0.5 below and within 0.5 sideways; among those the highest
            // wins, the first one the character would meet.
            if (delta.y < -belowTolerance && new Vector2(delta.x, delta.z).magnitude < belowTolerance
                && (below == null || platform.destinationTransform.position.y > below.destinationTransform.position.y))
            {
                below = platform;
            }
        }
        return below;
    }
}
