/*
 * Runs a platform that either kills the player at once (MORTAL) or counts down and then attacks
 * (TIMED). Contact arrives through Platform.OnTriggerEnter calling PlayerJumpedOnPlatform, and
 * also through OnPlayerLand, OnJumpPlayerPrevious and ExecuteSaveMe. Every outcome is expressed as
 * Animator bools and triggers, delayed coroutines and a call to LevelController.GameOver.
 * Coroutines share a few flags: playAnim blocks re-entry once an attack plays, onPlayerEnterCorout
 * keeps at most one countdown running, resetTimeWait lets ResetTimeForPlatform shorten a running
 * countdown, and moreTimeAfterSaveMe adds a delay to the first countdown after a save-me.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class MortalPlatfrom : Platform
{
    /// <summary>
    /// Created in Awake and replaced each time OnChangeTypeOfPLatformOnTimed schedules a close, so
    /// OnEnable, OnDisable and OnChangeTypeOnTimed stop the run most recently scheduled.
    /// </summary>
    private IEnumerator waitAndCloseCorout;
    /// <summary>
    /// Non-null while a TIMED countdown runs; PlayerEnterOnPlatform starts a new one only when this
    /// is null, and the countdown clears it when it finishes.
    /// </summary>
    private Coroutine onPlayerEnterCorout;
    public AudioSource mortalMissAudio;

    [SerializeField] private ParticleSystem eatParticle;
    [SerializeField] private ParticleSystem saveMeParticle;
    [SerializeField] private ParticleSystem fallParticle;

    [SerializeField] private AnaliticsEventTrigger mortalDeathEventTrigger;
    [SerializeField] private AnaliticsEventTrigger timedDeathEventTrigger;

    /// <summary>
    /// Seconds accumulated by the running countdown; zeroed in OnEnable and whenever a countdown
    /// starts.
    /// </summary>
    private float timeWait;
    /// <summary>
    /// Set by ResetTimeForPlatform and consumed by the countdown loop; PlayerJumpedOnPlatform and
    /// OnPlayerLand clear it first.
    /// </summary>
    private bool resetTimeWait;
    private Coroutine waitAndResetState;
    /// <summary>
    /// True once OnPlayAnimationAttack has started an attack; while true, MORTAL contact in
    /// PlayerJumpedOnPlatform and PlayerEnterOnPlatform return early. Cleared by WaitAndResetState
    /// and OnEnable.
    /// </summary>
    private bool playAnim;
    /// <summary>
    /// Subtracted from timedPlatformDelay and waited after "DoAttac", so the time from countdown
    /// start to the kill check stays close to timedPlatformDelay.
    /// </summary>
    private float standartTimeLock = 0.27f;

    /// <summary>
    /// Values outside 0.001–1 are clamped, e.g. a setting of 2 gives 1 and 0 gives 0.001.
    /// </summary>
    private float waitBeforePLayStandPlayAnim
    {
        get { return Mathf.Clamp(SettingsManager.Instance.waitBeforePLayStandPlayAnim, 0.001f, 1f); }
    }

    private float waitBeforeActivatePlatform
    {
        get { return Mathf.Clamp(SettingsManager.Instance.waitBeforeActivatePlatform, 0.001f, 1f); }
    }

    /// <summary>
    /// Unity invokes this method instead of Platform.Awake, so base.Awake must run here or _anim
    /// stays unset and every anim call fails.
    /// </summary>
    private void Awake()
    {
        base.Awake();
        waitAndCloseCorout = WaitAndClosePlatformCorout(1f);
    }

    /// <summary>
    /// Restores the animator to its default idle state each time the platform is enabled. idle_open
    /// starts at a random normalized time and layer 1 gets a random weight, so platforms enabled
    /// together do not play in step.
    /// </summary>
    private void OnEnable()
    {
        base.OnEnable();
        anim.ResetTrigger("ChangeTypeToDefault");
        anim.ResetTrigger("OnPlayerTrigger");
        anim.ResetTrigger("AttackOpened");
        anim.ResetTrigger("ChageType");
        anim.ResetTrigger("DoAttac");
        anim.ResetTrigger("jump");
        anim.ResetTrigger("saveMeActivate");
        anim.ResetTrigger("saveMeActivateEnd");

        anim.SetBool("charDead", false);
        anim.SetBool("offPlayer", false);
        anim.SetBool("onPlayer", false);
        anim.SetBool("ResetMortal", false);
        anim.SetBool("onPlayer", false);
        anim.Play("idle_open", -1, Random.Range(0f, 1f));
        anim.SetLayerWeight(1, Random.Range(0f, 1f));
        playAnim = false;
        StopCoroutine(waitAndCloseCorout);
        timeWait = 0f;
        resetTimeWait = false;
        onPlayerEnterCorout = null;
    }

    private void OnDisable()
    {
        base.OnDisable();
        StopCoroutine(waitAndCloseCorout);
    }
    
    private float delayBeforeClose
    {
        get { return SettingsManager.Instance.delayBeforeClose; }
    }

    /// <summary>
    /// Turns the platform TIMED immediately: the pending close is cancelled, player flags are
    /// cleared, and the close animation triggers now.
    /// </summary>
    public override void OnChangeTypeOnTimed()
    {
        StopCoroutine(waitAndCloseCorout);
        playerOnPlatform = false;
        anim.SetBool("charDead", false);
        anim.SetBool("offPlayer", false);
        anim.SetBool("onPlayer", false);
        platformType = Enums.PlatformType.TIMED;
        anim.SetTrigger("ChangeTypeToDefault");
    }

    /// <summary>
    /// Turns the platform TIMED and stops a pending WaitAndResetState so it cannot set ResetMortal
    /// afterwards. A delayBeforeClose of 0 closes at once; any other value defers the trigger by
    /// that many seconds.
    /// </summary>
    public void OnChangeTypeOfPLatformOnTimed()
    {
        platformType = Enums.PlatformType.TIMED;
        anim.SetBool("ResetMortal", false);

        if (waitAndResetState != null)
        {
            StopCoroutine(waitAndResetState);
        }

        if (delayBeforeClose == 0)
        {
            anim.SetTrigger("ChangeTypeToDefault");
        }
        else
        {
            // Storing the new enumerator lets later StopCoroutine calls cancel this run and not
            // the one made in Awake.
            StartCoroutine(waitAndCloseCorout = WaitAndClosePlatformCorout(delayBeforeClose));
        }
    }

    private IEnumerator WaitAndClosePlatformCorout(float waitTime = 1f)
    {
        yield return new WaitForSeconds(waitTime);
        anim.SetTrigger("ChangeTypeToDefault");
    }

    /// <summary>
    /// Called by Platform.OnTriggerEnter after playerOnPlatform is set. MORTAL kills only when the
    /// collider is the player and this is the player's current platform. TIMED plays fall effects
    /// if the player is falling, otherwise the landing particle, then starts the countdown.
    /// </summary>
    public override void PlayerJumpedOnPlatform(Collider other)
    {
        resetTimeWait = false;

        if (platformType == Enums.PlatformType.MORTAL)
        {
            if (playAnim)
            {
                Debug.Log("11111");
                return;
            }

            anim.SetBool("onPlayer", true);
            // Reopens the platform after 0.2 s if the contact does not become a kill; the branch
            // below stops it when the player is eaten here.
            waitAndResetState = StartCoroutine(WaitAndResetState());
            if (other.CompareTag(Tag.Player) && PlayerController.Instance.currentPlatform == this)
            {
                if (waitAndResetState != null)
                {
                    StopCoroutine(waitAndResetState);
                }

                StartEatParticleSystem();

                // isPlayerEat makes the eat sound play only once per death, whichever path gets
                // there first.
                if (!PlayerController.Instance.isPlayerEat)
                {
                    PlayerController.Instance.PlayEatAudio();
                }

                PlayerController.Instance.isPlayerEat = true;

                Debug.Log("GameOver Mortal");
                OnPlayAnimationAttack();
                PlayerController.Instance.StopMove();
                // Repeats the attack and the stop one frame later through WaitAndStopMove.
                StartCoroutine(WaitAndStopMove());

                mortalDeathEventTrigger.TriggerEvent();
            }
        }
        else if (platformType == Enums.PlatformType.TIMED)
        {
            if (PlayerController.Instance.isFalling)
            {
                StartFallParticleSystem();
                // A falling player skips the immediate countdown; PlayerFallOnPlatform starts it
                // after waitBeforeActivatePlatform.
                PlayerFallOnPlatform();
                return;
            }
            
            StartJumParticleSystem();
            PlayerEnterOnPlatform();
        }
    }

    
    /// <summary>
    /// After 0.2 s the mortal state resets and playAnim and playerOnPlatform clear, so a later
    /// contact is handled again.
    /// </summary>
    private IEnumerator WaitAndResetState()
    {
        yield return new WaitForSeconds(0.2f);
        anim.SetBool("ResetMortal", true);
        anim.SetBool("onPlayer", false);
        playAnim = false;
        playerOnPlatform = false;
    }

    private void ResetAnimationBool()
    {
        anim.SetBool("ResetMortal", false);
        anim.SetBool("onPlayer", false);
    }

    private IEnumerator WaitAndStopMove()
    {
        yield return null;
        PlayerController.Instance.isPlayerEat = true;
        OnPlayAnimationAttack();
        PlayerController.Instance.StopMove();
    }

    private void PlayerEnterOnPlatform()
    {
        if (playAnim)
        {
            return;
        }

        if (onPlayerEnterCorout == null)
        {
            onPlayerEnterCorout = StartCoroutine(OnPlayerEnterCorout());
        }
    }

    /// <summary>
    /// Does not call the base version. MORTAL ends the game with EATEN as soon as the player lands;
    /// TIMED only starts the countdown.
    /// </summary>
    public override void OnPlayerLand()
    {
        resetTimeWait = false;
        if (platformType == Enums.PlatformType.MORTAL)
        {
            anim.SetBool("onPlayer", true);
            anim.SetBool("charDead", true);
            if (!PlayerController.Instance.isPlayerEat)
            {
                PlayerController.Instance.PlayEatAudio();
            }

            PlayerController.Instance.isPlayerEat = true;
            StartEatParticleSystem();
            LevelController.Instance.GameOver(Enums.DeathType.EATEN);
            mortalDeathEventTrigger.TriggerEvent();
            return;
        }

        if (platformType == Enums.PlatformType.TIMED)
        {
            PlayerEnterOnPlatform();
        }
    }

    private void PlayerFallOnPlatform()
    {
        // Clears ResetMortal and onPlayer before the CharFall trigger.
        ResetAnimationBool();
        anim.SetTrigger("CharFall");
        StartCoroutine(WaitAndEnterOnPlatformAfterFall());
    }

    /// <summary>
    /// Notifies the player controller only while this platform is the player's current platform.
    /// </summary>
    public void OnPlayFallUpAnimation()
    {
        if (PlayerController.Instance.currentPlatform == this)
        {
            PlayerController.Instance.CallAfterPlayerWasFallOnPlatform();
        }
    }

    /// <summary>
    /// Waits waitBeforeActivatePlatform seconds (0.001–1) before starting the countdown.
    /// </summary>
    private IEnumerator WaitAndEnterOnPlatformAfterFall()
    {
        yield return new WaitForSeconds(Mathf.Clamp01(waitBeforeActivatePlatform));
        PlayerEnterOnPlatform();
    }

    /// <summary>
    /// Ends the game only while the player is on this platform, is not jumping, and this is the
    /// player's current platform.
    /// </summary>
    public void OnPlayAnimationEat()
    {
        if (playerOnPlatform && !PlayerController.Instance.isJumping && PlayerController.Instance.currentPlatform == this)
        {
            PlayerController.Instance.isPlayerEat = true;
            LevelController.Instance.GameOver(Enums.DeathType.EATEN);
            anim.SetBool("onPlayer", false);
            anim.SetBool("charDead", true);
        }
    }

    /// <summary>
    /// Acts only on a MORTAL platform that is the player's current one. It sets playAnim and leaves
    /// GameOver to WaitAndGameOver one second later.
    /// </summary>
    public void OnPlayAnimationAttack()
    {
        if (platformType == Enums.PlatformType.MORTAL && PlayerController.Instance.currentPlatform == this)
        {
            playAnim = true;
            anim.SetBool("onPlayer", true);
            anim.SetBool("charDead", true);
            StartCoroutine(WaitAndGameOver());
        }
    }

    /// <summary>
    /// TIMED countdown. With timedPlatformDelay 2, _timeWait is 2 − 0.27 = 1.73 s. Each loop pass
    /// adds deltaTime twice over two frames. On a reset it shortens the wait only when more than
    /// timedForcedAttackDelay remains: at timeWait 0.5 with forced delay 0.3, _timeWait becomes 0.3
    /// and the loop ends on the next check. A delay of 0.27 or less skips the loop entirely.
    /// </summary>
    private IEnumerator OnPlayerEnterCorout()
    {
        if (moreTimeAfterSaveMe)
        {
            moreTimeAfterSaveMe = false;
            yield return new WaitForSeconds(SettingsManager.Instance.settings.saveMeTimedDelay);
        }


        anim.SetTrigger("OnPlayerTrigger");
        float _standartTimeLock = standartTimeLock;
        float _timeWait = timedPlatformDelay - _standartTimeLock;
        timeWait = 0f;
        while (timeWait < _timeWait)
        {
            timeWait += Time.deltaTime;
            yield return null;
            if (resetTimeWait)
            {
                resetTimeWait = false;
                if (_timeWait - timeWait > timedForcedAttackDelay)
                {
                    _timeWait = timedForcedAttackDelay;
                }
            }

            timeWait += Time.deltaTime;
            yield return null;
        }

        // After "DoAttac" it waits the lock time, then kills only if the player is still here, is
        // not falling, and is either not jumping or jumping upward.
        anim.SetTrigger("DoAttac");
        yield return new WaitForSeconds(_standartTimeLock);
        if (PlayerController.Instance.currentPlatform == this)
        {
            if (!PlayerController.Instance.isJumping ||
                PlayerController.Instance.isJumping &&
                PlayerController.Instance.currentJumpDirection == PlayerController.JumpDirection.Up)
            {
                if (!PlayerController.Instance.isFalling)
                {
                    // Re-fires "DoAttac" only when layer 0 is not already in the "attack" state.
                    var state = anim.GetCurrentAnimatorStateInfo(0);
                    var attackAnim = state.IsName("attack");
                    if (!attackAnim)
                    {
                        anim.SetTrigger("DoAttac");
                    }

                    if (!PlayerController.Instance.isPlayerEat)
                    {
                        StartEatParticleSystem();
                        PlayerController.Instance.PlayEatAudio();
                    }

                    PlayerController.Instance.isPlayerEat = true;
                    timedDeathEventTrigger.TriggerEvent();
                    // One frame passes between the analytics event and GameOver.
                    yield return null;
                    LevelController.Instance.GameOver(Enums.DeathType.EATEN);
                    anim.SetBool("onPlayer", false);
                    anim.SetBool("charDead", true);
                }
            }
        }

        // This cleanup runs whether or not the player was killed. Clearing onPlayerEnterCorout
        // lets a later landing start a new countdown.
        playerOnPlatform = false;
        anim.SetBool("offPlayer", false);
        anim.SetBool("onPlayer", false);
        anim.ResetTrigger("OnPlayerTrigger");
        ResetPlayerOnPlatform();
        onPlayerEnterCorout = null;
        yield break;
    }


    private IEnumerator WaitAndGameOver()
    {
        yield return new WaitForSeconds(1.0f);
        LevelController.Instance.GameOver(Enums.DeathType.EATEN);
    }

    /// <summary>
    /// Stops every coroutine on this platform, clears pending triggers and forces MORTAL. It calls
    /// GameOver immediately, while WaitAndDiedCharacter plays the delayed attack.
    /// </summary>
    public override void OnJumpPlayerPrevious()
    {
        PlayerController.Instance.PutCharGameOver();
        StopAllCoroutines();
        base.OnJumpPlayerPrevious();

        anim.ResetTrigger("OnPlayerTrigger");
        anim.ResetTrigger("SwipeUp");
        anim.ResetTrigger("SwipeDown");
        anim.ResetTrigger("DoAttac");
        anim.ResetTrigger("jump");


        ResetAnimationBool();
        anim.SetBool("offPlayer", false);
        anim.SetBool("onPlayer", false);
        platformType = Enums.PlatformType.MORTAL;
        StartCoroutine(WaitAndDiedCharacter());
        LevelController.Instance.GameOver(Enums.DeathType.EATEN);
    }

    /// <summary>
    /// Waits 0.29 s when this is a switcher's start platform, otherwise 0.25 s. It then triggers
    /// attackPrevious, and 0.2 s later shrinks the player over 0.3 s with eat effects.
    /// </summary>
    private IEnumerator WaitAndDiedCharacter()
    {
        if (isPlatformSwitcher && switcher.startPlatform == this)
        {
            yield return new WaitForSeconds(0.29f);
        }
        else
        {
            yield return new WaitForSeconds(0.25f);
        }

        anim.SetBool("charDead", false);
        anim.SetTrigger("attackPrevious");
        yield return new WaitForSeconds(0.2f);
        PlayerController.Instance.StartScaleToZero(0.3f);
        StartEatParticleSystem();
        PlayerController.Instance.PlayEatAudio();
        anim.SetBool("charDead", true);
    }

    /// <summary>
    /// Returns the platform to TIMED and cancels any running countdown. The animator resets 2.3 s
    /// later, the save-me particle plays at 1.1 s plus secPartWakeUpSaveMe, and StartTest begins a
    /// new countdown at 1.5 s.
    /// </summary>
    public override void ExecuteSaveMe()
    {
        base.ExecuteSaveMe();
        platformType = Enums.PlatformType.TIMED;
        anim.ResetTrigger("OnPlayerTrigger");
        anim.ResetTrigger("SwipeUp");
        anim.ResetTrigger("SwipeDown");
        anim.ResetTrigger("DoAttac");
        anim.ResetTrigger("jump");

        StartCoroutine(ResetEatState());
        if (onPlayerEnterCorout != null)
        {
            StopCoroutine(onPlayerEnterCorout);
            onPlayerEnterCorout = null;
        }

        StartCoroutine(WaitAndStartSaveMeParticle());
        // Invoked by name string, so renaming StartTest breaks this call without a compile error.
        Invoke("StartTest", 1.5f);
    }

    private IEnumerator WaitAndStartSaveMeParticle()
    {
        yield return new WaitForSeconds(1.1f);
        StartSaveMeParticleSystem();
    }

    private IEnumerator ResetEatState()
    {
        anim.SetTrigger("preSaveMeActivate");
        yield return new WaitForSeconds(2.3f);
        anim.SetBool("ResetMortal", false);
        anim.SetBool("charDead", false);
        anim.SetBool("offPlayer", false);
        anim.SetBool("onPlayer", false);
        anim.SetBool("AllowSwipe", true);
        PlayerController.Instance.ResetEatState();
    }

    /// <summary>
    /// Read and cleared by the next countdown, which then waits saveMeTimedDelay before triggering.
    /// </summary>
    private bool moreTimeAfterSaveMe;

    /// <summary>
    /// Marks the player as on the platform and starts a countdown with the extra save-me delay.
    /// </summary>
    private void StartTest()
    {
        playerOnPlatform = true;
        moreTimeAfterSaveMe = true;
        PlayerEnterOnPlatform();
    }

    /// <summary>
    /// Height above destinationTransform and delay in seconds before the eat particle plays; the
    /// pairs below do the same for save-me and fall.
    /// </summary>
    [SerializeField] private float heightPartWakeUpEat = 1f;
    [SerializeField] private float secPartWakeUpEat = 0.1f;

    private void StartEatParticleSystem()
    {
        StartCoroutine(WaitAndActivateEatParticle());
    }

    private IEnumerator WaitAndActivateEatParticle()
    {
        yield return new WaitForSeconds(secPartWakeUpEat);

        var target = new Vector3();
        target = destinationTransform.position;
        target.y += heightPartWakeUpEat;

        eatParticle.transform.position = target;
        eatParticle.Play();
    }

    [SerializeField] private float heightPartWakeUpSaveMe = 1f;
    [SerializeField] private float secPartWakeUpSaveMe = 0.1f;

    private void StartSaveMeParticleSystem()
    {
        StartCoroutine(WaitAndActivateSaveMeParticle());
    }

    private IEnumerator WaitAndActivateSaveMeParticle()
    {
        yield return new WaitForSeconds(secPartWakeUpSaveMe);

        var target = new Vector3();
        target = destinationTransform.position;
        target.y += heightPartWakeUpSaveMe;

        saveMeParticle.transform.position = target;
        saveMeParticle.Play();
    }

    [SerializeField] private float heightPartFallSaveMe = 1f;
    [SerializeField] private float secPartFall = 0.1f;

    private void StartFallParticleSystem()
    {
        StartCoroutine(WaitAndActivateFallParticle());
    }

    private IEnumerator WaitAndActivateFallParticle()
    {
        yield return new WaitForSeconds(secPartFall);

        var target = new Vector3();
        target = destinationTransform.position;
        target.y += heightPartFallSaveMe;

        fallParticle.transform.position = target;
        fallParticle.Play();
        // Also plays the shared landing particle from Platform.
        PlayFallParticleEffect();
    }

    /// <summary>
    /// Only raises the flag; a running countdown applies it on its next check, and landing or
    /// jumping onto the platform clears it.
    /// </summary>
    public override void ResetTimeForPlatform()
    {
        resetTimeWait = true;
    }
}
