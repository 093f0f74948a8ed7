/*
 * Runs a platform that lets the player stand on it only for a limited time before it attacks, and
 * that in its MORTAL form eats the player on contact. PlayerJumpedOnPlatform picks a path from
 * platformType and the player's falling state: the plain timed countdown, a fall path that waits
 * first, or a two-phase countdown when the platform is linked to an AttackerPlatform. Each
 * countdown ends by firing DoAttac, then checks whether the player is still on this platform and,
 * if so, marks them eaten and calls LevelController.GameOver. Shared flags (enableCollider,
 * resetTimeWait, saveMeExecute) and the stored coroutine handles let save-me, hints and
 * ResetTimeForPlatform shorten or stop a running countdown. Particle effects are placed above
 * destinationTransform after configured delays.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Builds on Platform, using its animator, platform type, delay settings and hint object together
/// with the per-platform state below.
/// </summary>
public class TimedPlatform : Platform {

    /// <summary>
    /// True only between SetPlatformPartForAttackerPlatform and ResetAttackerPlatformPart, which
    /// OnDisable calls. It sends a normal landing into the attacker countdown and routes hints and
    /// the death animation to attackerPlatformPart.
    /// </summary>
    public bool isPartOfAttacker = false;
    /// <summary>
    /// Set once the attacker's first bite has missed or save-me has run. Cleared by
    /// ResetPlayerOnPlatform, StartTest and ResetEatState.
    /// </summary>
    public bool isAttackerClose = false;
    public AttackerPlatform attackerPlatformPart;

    /// <summary>
    /// Polled every frame during the first attacker wait. When it is true, the attacker bites the
    /// player mid-jump and the game ends.
    /// </summary>
    private bool playerJump = false;

    [SerializeField] private ParticleSystem wakeUpParticle,
                                            eatParticle,
                                            saveMeParticle,
                                            fallParticle;

    [SerializeField] private AnaliticsEventTrigger topAttackerDead,
                                                   wakeUpDead,
                                                   mortalDeathEventTrigger;

    /// <summary>
    /// Handles are kept so the fall path, type changes and ExecuteSaveMe can stop a running
    /// countdown. onPlayerEnterCorout and onPlayerEnterAttackerCorout are set back to null when
    /// their countdown finishes normally.
    /// </summary>
    private Coroutine onPlayerEnterCorout = null, onPlayerEnterAttackerCorout = null, onPlayerEnterAttackerInAirCorout = null;
    /// <summary>
    /// When true, it blocks a MORTAL landing in PlayerJumpedOnPlatform and blocks
    /// PlayerEnterOnPlatform.
    /// </summary>
    private bool playanim = false;

    public bool allowExecuteCommandAttacker = true;
    /// <summary>
    /// Set by PlayerFallOnPlatform so later PlayerJumpedOnPlatform calls are ignored until a
    /// countdown finishes and clears it.
    /// </summary>
    private bool isPlayerFallOnPlatform = false;

    /// <summary>
    /// Seconds between firing DoAttac and judging whether the player is still here. The countdowns
    /// subtract it so the total time from landing to the check stays timedPlatformDelay.
    /// </summary>
    private float standartTimeLock = 0.27f;
    /// <summary>
    /// Elapsed seconds of the current countdown. Both countdowns share it and reset it to 0 when
    /// they start.
    /// </summary>
    private float timeWait = 0.0f;

    /// <summary>
    /// False while a countdown runs, so repeat landings are ignored. It becomes true again after
    /// the countdown, in OnEnable, and 9.3 s into ResetEatState.
    /// </summary>
    private bool enableCollider = true;

    /// <summary>
    /// True from ExecuteSaveMe until StartTest; landings are ignored meanwhile.
    /// </summary>
    private bool saveMeExecute = false;
    /// <summary>
    /// Set by StartTest. The next attacker countdown clears it and, for a non-miss run, adds
    /// saveMeTimedDelay to phase one.
    /// </summary>
    private bool attacAfterSaveMe = false;
    /// <summary>
    /// Raised by ResetTimeForPlatform and consumed by a running countdown, which caps its length at
    /// timedForcedAttackDelay. An accepted landing clears it, so it only acts on a countdown
    /// already in progress.
    /// </summary>
    private bool resetTimeWait = false;

    /// <summary>
    /// Exposes wakeUpPprobability, which ResetAttackerPlatformPart refills from
    /// SettingsManager.WakeUpProbability.
    /// </summary>
    public int probabilityForWakeUpLogic
    {
        get
        {
            return wakeUpPprobability;
        }
    }
    /// <summary>
    /// Records whether WakeUp was sent, so DisableWakeUp fires WakeUpOff only when needed.
    /// ResetAttackerPlatformPart clears it on disable.
    /// </summary>
    private bool isWakeUpActivate = false;
    /// <summary>
    /// True from the attacker's first bite until 0.5 s after the attacker countdown ends, and
    /// during save-me.
    /// </summary>
    public bool isAttackerExecuteLogicAttack = false;
    /// <summary>
    /// Set when the attacker, not this platform, ate the player. It selects the attacker's save-me
    /// and death animations.
    /// </summary>
    private bool isEatAttacker = false;

    /// <summary>
    /// Clamped to 0.001..1 s: a setting of 0 gives 0.001, and a setting of 2 gives 1.
    /// </summary>
    private float waitBeforeActivatePlatform
    {
        get
        {
            return Mathf.Clamp(SettingsManager.Instance.waitBeforeActivatePlatform, 0.001f, 1f);
        }
    }

    /// <summary>
    /// Scales timedPlatformDelay for phase two of the attacker countdown.
    /// </summary>
    private float topAttackerTimedDelayMultiplier
    {
        get
        {
            return SettingsManager.Instance.settings.topAttackerTimedDelayMultiplier;
        }
    }

    //WakeUp Particle Custom Offset Position

    [SerializeField]
    private float heightPartWakeUp = 1f, secPartWakeUp = 0.1f;

    //Eat Particle Custom Offset Position

    [SerializeField]
    private float heightPartWakeUpEat = 1f, secPartWakeUpEat = 0.1f;
    
    //SaveMe Particle Custom Offset Position

    [SerializeField]
    private float heightPartWakeUpSaveMe = 1f, secPartWakeUpSaveMe = 0.1f;

    //Fall Particle Custom Offset Position

    [SerializeField]
    private float heightPartFallSaveMe = 1f, secPartFall = 0.1f;

    //
    // INITIALIZATION
    //

    void Awake()
    {
        base.Awake();
    }
    
    public void OnEnable()
    {
        base.OnEnable();

        // Every trigger that could still be queued is reset, so a re-enabled platform does not
        // replay a stale attack or swipe.
        anim.ResetTrigger("OnPlayerTrigger");
        anim.ResetTrigger("SwipeUp");
        anim.ResetTrigger("SwipeDown");
        anim.ResetTrigger("DoAttac");
        anim.ResetTrigger("jump");
        anim.ResetTrigger("saveMeActivate");
        anim.ResetTrigger("preSaveMeActivate");
        anim.ResetTrigger("saveMeActivateEnd");

        anim.SetBool("charDead", false);
        anim.SetBool("offPlayer", false);
        anim.SetBool("onPlayer", false);

        anim.SetBool("AllowSwipe", true);

        // A platform with a switcher is forced to TIMED before the mortal check, so it never
        // starts mortal.
        if (switcher != null)
        {
            platformType = Enums.PlatformType.TIMED;
        }

        // Mortal platforms replay the type-change animation. Other platforms start idle at a
        // random normalized time.
        if (platformType == Enums.PlatformType.MORTAL)
        {
            OnChangeTypeOfPLatformOnMortal();
        }
        else
        {
            anim.SetBool("onPlayer", false);
            anim.SetBool("charDead", false);
            anim.Play("idle", -1, UnityEngine.Random.Range(0f, 1f));
            playanim = false;
        }
        isEatAttacker = false;
        playanim = false;
        playerOnPlatform = false;
        allowExecuteCommandAttacker = true;

        // Sends WakeUp only if isWakeUpActivate is already true at this point.
        ActivatePreWakeUpLogic(isWakeUpActivate);
        attacAfterSaveMe = false;
        enableCollider = true;

        // Clears countdown progress and any pending forced shortening.
        timeWait = 0f;
        resetTimeWait = false;
    }

    public void OnDisable()
    {
        base.OnDisable();
        StopCoroutine(WaitAndGameOver());
        // Unlinks any attacker and restores the wake-up probability from settings.
        ResetAttackerPlatformPart();
    }
    
    //
    //  RESET TYPES
    //
    
    public override void OnChangeTypeOnTimed()
    {
        // Stops the plain countdown so a platform switched back to TIMED cannot still attack from
        // an earlier landing.
        if (onPlayerEnterCorout != null)
        {
            StopCoroutine(onPlayerEnterCorout);
        }

        platformType = Enums.PlatformType.TIMED;
        anim.SetBool("onPlayer", false);
        anim.SetBool("charDead", false);
        anim.Play("idle", -1, UnityEngine.Random.Range(0f, 1f));
        playanim = false;
    }
    
    /// <summary>
    /// Switches to MORTAL, plays ChageType, fires WakeUpEvent when effects are on, and shows the
    /// wake-up particle after secPartWakeUp seconds.
    /// </summary>
    public void OnChangeTypeOfPLatformOnMortal(bool playEffect = false)
    {
        platformType = Enums.PlatformType.MORTAL;

        anim.SetTrigger("ChageType");

        if (SoundExtensions.IsEffectsOn)
        {
            MasterAudio.FireCustomEvent("WakeUpEvent", transform.position);
        }

        StartCoroutine(WaitAndActivateWakeUpParticle());
    }
    
    //
    //  ACTIONS
    //
    
    public override void PlayerJumpedOnPlatform(Collider other)
    {
        // Guard order matters. enableCollider is checked first, so landings during a countdown do
        // not clear resetTimeWait. Any accepted landing then drops a pending shortening before the
        // save-me and fall checks run.
        if (!enableCollider)
        {
            return;
        }
        resetTimeWait = false;
        if (saveMeExecute)
        {
            return;
        }

        if (isPlayerFallOnPlatform)
        {
            return;
        }

        // MORTAL sets onPlayer for any collider but eats only a collider tagged Player, ending the
        // game at once.
        if (platformType == Enums.PlatformType.MORTAL)
        {
            if (playanim)
            {
                return;
            }

            if (anim != null)
            {
                anim.SetBool("onPlayer", true);
            }

            if (other.CompareTag(Tag.Player))
            {
                anim.SetBool("charDead", true);
                
                // Eat audio is skipped if another path has already marked the player eaten.
                if (!PlayerController.Instance.isPlayerEat)
                {
                    PlayerController.Instance.PlayEatAudio();
                }

                StartEatParticleSystem();

                LevelController.Instance.GameOver(Enums.DeathType.EATEN);
                
                if (mortalDeathEventTrigger != null)
                {
                    mortalDeathEventTrigger.TriggerEvent();
                }
            }
        }
        else if (platformType == Enums.PlatformType.TIMED)
        {
            // For TIMED, a linked part takes a normal landing into the attacker countdown. A
            // falling player takes the fall path whether linked or not; otherwise the plain
            // countdown starts.
            if (isPartOfAttacker && PlayerController.Instance.isFalling == false)
            {
                StartJumParticleSystem();

                OnStartAttackerCoroutina();
            }
            else if (PlayerController.Instance.isFalling)
            {
                StartFallParticleSystem();
                PlayerFallOnPlatform();
            }
            else
            {
                StartJumParticleSystem();
                PlayerEnterOnPlatform();
            }
        }
        else if (platformType == Enums.PlatformType.Attacker)
        {
            // The Attacker type uses only the plain or fall path, never the attacker countdown.
            if (PlayerController.Instance.isFalling)
            {
                StartFallParticleSystem();
                PlayerFallOnPlatform();
            }
            else
            {
                StartJumParticleSystem();
                PlayerEnterOnPlatform();
            }
        }
        else
        {
            // Any other type is only logged.
            Debug.Log("this.platformType " + platformType);
        }
    }

    public override void OnJumpPlayerPrevious()
    {
        // Jumping back to a previous platform is fatal. All coroutines here stop, the platform
        // turns MORTAL, and GameOver runs at once while WaitAndDiedCharacter plays the bite.
        PlayerController.Instance.PutCharGameOver();
        StopAllCoroutines();
        base.OnJumpPlayerPrevious();

        anim.ResetTrigger("OnPlayerTrigger");
        anim.ResetTrigger("SwipeUp");
        anim.ResetTrigger("SwipeDown");
        anim.ResetTrigger("DoAttac");
        anim.ResetTrigger("jump");

        anim.SetBool("offPlayer", false);
        anim.SetBool("onPlayer", false);

        platformType = Enums.PlatformType.MORTAL;
        StartCoroutine(WaitAndDiedCharacter());

        LevelController.Instance.GameOver(Enums.DeathType.EATEN);

        if (mortalDeathEventTrigger != null)
        {
            mortalDeathEventTrigger.TriggerEvent();
        }
    }
    
    private IEnumerator WaitAndDiedCharacter()
    {
        // The switcher's start platform waits 0.29 s and others wait 0.25 s before attackPrevious.
        // Then, 0.2 s later, the player is scaled away and the eat effect and sound play.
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
        
        PlayerController.Instance.StartScaleToZero();
        
        StartEatParticleSystem();
        PlayerController.Instance.PlayEatAudio();

        anim.SetBool("charDead", true);
    }

    void PlayerFallOnPlatform()
    {
        // Set first so landings reported during the fall are ignored.
        isPlayerFallOnPlatform = true;

        // A fall replaces any plain countdown already running.
        if (onPlayerEnterCorout != null)
        {
            StopCoroutine(onPlayerEnterCorout);
        }

        if (anim != null)
        {
            anim.SetTrigger("CharFall");
        }
        
        StartCoroutine(WaitAndEnterOnPlatformAfterFall());
    }

    IEnumerator WaitAndEnterOnPlatformAfterFall()
    {
        StartFallParticleSystem();

        // Waits waitBeforeActivatePlatform (0.001 to 1 s), plus 0.2 s more for an attacker part,
        // before the countdown starts.
        yield return new WaitForSeconds(waitBeforeActivatePlatform);

        if (isPartOfAttacker)
        {
            yield return new WaitForSeconds(0.2f);

            OnStartAttackerCoroutina();
        }
        else
        { 
            // Stored so a later fall, type change or save-me can stop it.
            onPlayerEnterCorout = StartCoroutine(OnPlayerEnterCorout());
        }
    }

    /// <summary>
    /// Runs the base handling, then the same fall path that landings use.
    /// </summary>
    public override void OnPlayerFall()
    {
        base.OnPlayerFall();

        PlayerFallOnPlatform();
    }

    /// <summary>
    /// Forwards to the player only when this is the player's current platform.
    /// </summary>
    public void OnPlayFallUpAnimation()
    {
        if (PlayerController.Instance.currentPlatform == this)
        {
            PlayerController.Instance.CallAfterPlayerWasFallOnPlatform();
        }
    }

    void PlayerEnterOnPlatform()
    {
        // Ignored while playanim is set.
        if (playanim)
        {
            return;
        }

        if (anim != null)
        {
            anim.SetTrigger("OnPlayerTrigger");
        }

        // enableCollider stays false while this runs, which keeps a second landing from starting
        // another copy.
        onPlayerEnterCorout = StartCoroutine(OnPlayerEnterCorout());
        
        // On the switcher's start platform, entering also resets the player's sound pitch.
        if ((isPlatformSwitcher && switcher.startPlatform == this))
        {
            PlayerController.Instance.ResetSoundPitch();
        }
    }

    /// <summary>
    /// A landing on a MORTAL platform marks the player eaten and ends the game at once. A TIMED
    /// landing does nothing here.
    /// </summary>
    public override void OnPlayerLand()
    {
        resetTimeWait = false;
        if (platformType == Enums.PlatformType.MORTAL)
        {
            anim.SetBool("onPlayer", true);
            anim.SetBool("charDead", true);

            StartEatParticleSystem();
            if (!PlayerController.Instance.isPlayerEat)
            {
                PlayerController.Instance.PlayEatAudio();
            }

            PlayerController.Instance.isPlayerEat = true;

            LevelController.Instance.GameOver(Enums.DeathType.EATEN);
            
            if (mortalDeathEventTrigger != null)
            {
                mortalDeathEventTrigger.TriggerEvent();
            }
        }
        else if (platformType == Enums.PlatformType.TIMED)
        {
            
        }
    }
    
    /// <summary>
    /// Plain countdown. For example, timedPlatformDelay 1.0 gives _timeWait 0.73. DoAttac then
    /// fires, and 0.27 s later the player is eaten if still here, 1.0 s after landing.
    /// hintExtraTime is added before DoAttac when this platform's hint or its attacker's hint is
    /// showing.
    /// </summary>
    IEnumerator OnPlayerEnterCorout()
    {
        enableCollider = false;

        float _timeWait = timedPlatformDelay - standartTimeLock;

        timeWait = 0f;
        // Each pass spans two frames and adds each frame's deltaTime, so timeWait tracks real
        // time. resetTimeWait is checked only after the first yield of each pass.
        while (timeWait < _timeWait)
        {
            timeWait += Time.deltaTime;

            yield return null;
            if (resetTimeWait)
            {
                resetTimeWait = false;
                // The new limit is measured from the start, not from now. With _timeWait 0.73,
                // timeWait 0.1 and a forced delay of 0.3, the 0.63 remaining exceeds 0.3, so the
                // loop ends at 0.3, 0.2 s later. If timeWait is already past the new limit, the
                // loop ends at once.
                if (_timeWait - timeWait > timedForcedAttackDelay)
                {
                    _timeWait = timedForcedAttackDelay;
                }
            }
            timeWait += Time.deltaTime;
            yield return null;

        }
        // && binds tighter than ||, so extra time applies when either this platform's hint or, for
        // an attacker part, the attacker's hint is the current one and is shown.
        if (hintObject != null && hintObject == HintController.Instance.CurrentHintObject || 
            (isPartOfAttacker && attackerPlatformPart.hintObject != null && attackerPlatformPart.hintObject == HintController.Instance.CurrentHintObject) )
        {
            if (HintController.Instance.CurrentHintObject.show)
            {
                yield return new WaitForSeconds(SettingsManager.Instance.settings.hintExtraTime);

            }
        }
        anim.SetTrigger("DoAttac");
        
        // Gives the attack animation standartTimeLock seconds before the player is judged.
        yield return new WaitForSeconds(standartTimeLock);
        
        // The player dies only if still on this platform and either not jumping or jumping up.
        // Jumping in another direction or falling escapes.
        if (PlayerController.Instance.currentPlatform == this)
        {
            if (!PlayerController.Instance.isJumping || (PlayerController.Instance.isJumping && PlayerController.Instance.currentJumpDirection == PlayerController.JumpDirection.Up))
            {
                if (PlayerController.Instance.isFalling == false)
                {
                    if (!PlayerController.Instance.isPlayerEat)
                    {
                        StartEatParticleSystem();
                        PlayerController.Instance.PlayEatAudio();
                    }

                    PlayerController.Instance.isPlayerEat = true;
                    
                    if (wakeUpDead != null)
                    {
                        wakeUpDead.TriggerEvent();
                    }
                    // DoAttac is fired again only if the base layer is not already in the attack
                    // state.
                    AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
                    bool attackAnim = info.IsName("attack");

                    if (!attackAnim)
                    {
                        anim.SetTrigger("DoAttac");
                    }
                    LevelController.Instance.GameOver(Enums.DeathType.EATEN);

                    anim.SetBool("onPlayer", false);
                    anim.SetBool("charDead", true);
                }
            }
        }

        // Cleanup runs whether or not the player was eaten.
        playerOnPlatform = false;

        anim.SetBool("offPlayer", false);
        anim.SetBool("onPlayer", false);
        anim.ResetTrigger("OnPlayerTrigger");

        isPlayerFallOnPlatform = false;
        // Landings stay ignored for 0.2 s after the attack before the platform resets.
        yield return new WaitForSeconds(0.2f);
        enableCollider = true;

        ResetPlayerOnPlatform();
    }

    public override void ResetPlayerOnPlatform()
    {
        base.ResetPlayerOnPlatform();

        isAttackerClose = false;
        
        playerJump = false;
        isAttackerClose = false;

        // Clearing the handle lets later stop calls skip a finished countdown.
        onPlayerEnterCorout = null;
    }

    //
    // ATTACK LOGIC
    // Only for timed on attacker
    //

    public void SetPlatformPartForAttackerPlatform(AttackerPlatform attackerPlatform)
    {
        // Linking also sends WakeUpOff if WakeUp was active.
        isPartOfAttacker = true;
        attackerPlatformPart = attackerPlatform;

        DisableWakeUp();
    }
    
    private void ResetAttackerPlatformPart()
    {
        isPartOfAttacker = false;
        playerJump = false;
        isAttackerClose = false;

        attackerPlatformPart = null;
        
        // Restores the wake-up chance from settings.
        wakeUpPprobability = SettingsManager.Instance.WakeUpProbability;
        isWakeUpActivate = false;
        isAttackerExecuteLogicAttack = false;
    }

    /// <summary>
    /// Stops the plain countdown first so only one countdown can fire DoAttac. Passing miss as true
    /// skips the attacker's first bite.
    /// </summary>
    private void OnStartAttackerCoroutina(bool miss = false)
    {
        if (onPlayerEnterCorout != null)
        {
            StopCoroutine(onPlayerEnterCorout);
        }

        onPlayerEnterAttackerCorout = StartCoroutine(OnPlayerEnterAttackerCorout(miss));
    }

    /// <summary>
    /// Two-phase countdown for a linked part: the attacker bites first (skipped when miss), then
    /// this platform attacks like a plain timed one. Phase one waits timedPlatformDelay, plus
    /// saveMeTimedDelay once after save-me and hintExtraTime while the hint shows. For example, 1.0
    /// + 0.5 + 0 gives 1.5 s.
    /// </summary>
    IEnumerator OnPlayerEnterAttackerCorout(bool miss = false)
    {
        enableCollider = false;
        allowExecuteCommandAttacker = true;
        
        timeWait = 0f;
        float _timeWait = timedPlatformDelay;

        if (attacAfterSaveMe)
        {
            attacAfterSaveMe = false;
            _timeWait += SettingsManager.Instance.settings.saveMeTimedDelay;
        }

        if (hintObject != null && hintObject == HintController.Instance.CurrentHintObject ||
            (isPartOfAttacker && attackerPlatformPart.hintObject != null && attackerPlatformPart.hintObject == HintController.Instance.CurrentHintObject))
        {
            if (HintController.Instance.CurrentHintObject.show)
            {
                _timeWait += SettingsManager.Instance.settings.hintExtraTime;
            }
        }
        if (!miss)
        {
            // Crouching ends the wait early, so the attacker strikes at once, and the crouch then
            // makes the bite miss.
            while (timeWait < _timeWait)
            {
                timeWait += Time.deltaTime;

                yield return null;
                if (PlayerController.Instance.isCrouch)
                {
                    break;
                }
                // A jump during the wait is punished mid-air. After one more frame the attacker
                // bites, the jump stops and the game ends, even without an attacker part.
                if (playerJump)
                {
                    playerJump = false;
                    yield return null;

                    if (attackerPlatformPart != null)
                    {
                        attackerPlatformPart.PlayAttaAnimation(true);

                        if (!PlayerController.Instance.isPlayerEat)
                        {
                            PlayerController.Instance.PlayEatAudio();
                        }

                        PlayerController.Instance.isPlayerEat = true;
                        PlayerController.Instance.StopJumpCoroutine();

                        attackerPlatformPart.PlayCharacterDied();

                        topAttackerDead.TriggerEvent();
                    }

                    CameraController.Instance.StopMoveRotation();

                    PlayerController.Instance.StopJump();
                    LevelController.Instance.GameOver(Enums.DeathType.EATEN);
                    yield break;
                }
            }

            if (attackerPlatformPart != null)
            {
                // Attacker commands are blocked while the bite resolves.
                allowExecuteCommandAttacker = false;

                attackerPlatformPart.PlayAttaAnimation(false);
                isAttackerExecuteLogicAttack = true;
                // The bite is judged after the current frame has ended.
                yield return new WaitForEndOfFrame();

                // A player still on this platform and not crouching is eaten by the attacker.
                // Otherwise the miss sound, the TIMES_MISS achievement counter and a pitch reset
                // follow.
                if (playerOnPlatform && !PlayerController.Instance.isCrouch)
                {
                    if (PlayerController.Instance.currentPlatform == this)
                    {
                        isEatAttacker = true;
                        attackerPlatformPart.AttackerEatStartParticleSystem();

                        if (!PlayerController.Instance.isPlayerEat)
                        {
                            PlayerController.Instance.PlayEatAudio();
                        }

                        PlayerController.Instance.isPlayerEat = true;

                        CameraController.Instance.StopMoveRotation();
                        LevelController.Instance.GameOver(Enums.DeathType.EATEN);
                        attackerPlatformPart.PlayCharacterDied();
                    }
                }
                else
                {
                    if (SoundExtensions.IsEffectsOn)
                    {
                        MasterAudio.FireCustomEvent("MissEvent", transform.position);
                    }

                    AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.TIMES_MISS);
                    PlayerController.Instance.ResetSoundPitch();
                }
                // OnPlayerTrigger fires only for a surviving player, moving this platform on to
                // its own attack.
                if (!PlayerController.Instance.isPlayerEat)
                {
                    anim.SetTrigger("OnPlayerTrigger");
                }
                yield return new WaitForSeconds(0.21f);

                // After 0.21 s, if any path has marked the player eaten, the countdown ends here
                // with the attacker's death animation.
                if (PlayerController.Instance.isPlayerEat)
                {
                    CameraController.Instance.StopMoveRotation();
                    PlayerController.Instance.StopJumpCoroutine();
                    attackerPlatformPart.PlayCharacterDied();
                    yield break;
                }

                // The player survived the attacker, so phase two may begin.
                isAttackerClose = true;
                allowExecuteCommandAttacker = true;
            }
        }
        else
        {
            // Miss mode, used after save-me: the flags are set as if the bite missed, then
            // saveMeTimedDelay passes before OnPlayerTrigger.
            allowExecuteCommandAttacker = true;
            isAttackerClose = true;
            isAttackerExecuteLogicAttack = true;
            yield return new WaitForSeconds(SettingsManager.Instance.settings.saveMeTimedDelay);
            anim.SetTrigger("OnPlayerTrigger");

        }

        timeWait = 0f;
        // Phase two: for example, 1.0 × multiplier 1.5 − 0.27 gives 1.23 s before DoAttac.
        // resetTimeWait caps the wait as in the plain countdown, but here it is checked before
        // each yield.
        _timeWait = timedPlatformDelay * topAttackerTimedDelayMultiplier - standartTimeLock;
        
        while (timeWait < _timeWait)
        {
            timeWait += Time.deltaTime;
            if (resetTimeWait)
            {
                resetTimeWait = false;
                if (_timeWait - timeWait > timedForcedAttackDelay)
                {
                    _timeWait = timedForcedAttackDelay;
                }
            }
            yield return null;
        }


        // Waits for any base-layer transition to finish before triggering the attack.
        while (anim.IsInTransition(0))
        {
            yield return null;
        }

        anim.SetTrigger("DoAttac");

        yield return new WaitForFixedUpdate();

        // AllowSwipe goes false one physics step after DoAttac; DoSwipeAction sets it back to
        // true.
        anim.SetBool("AllowSwipe", false);

        yield return new WaitForSeconds(standartTimeLock);
        // Same survival rule as the plain countdown, plus the camera rotation stops on death.
        if (PlayerController.Instance.currentPlatform == this)
        {
            if (!PlayerController.Instance.isJumping || (PlayerController.Instance.isJumping && PlayerController.Instance.currentJumpDirection == PlayerController.JumpDirection.Up))
            {
                if (PlayerController.Instance.isFalling == false)
                {
                    if (!PlayerController.Instance.isPlayerEat)
                    {
                        StartEatParticleSystem();
                        PlayerController.Instance.PlayEatAudio();
                    }

                    PlayerController.Instance.isPlayerEat = true;

                    if (wakeUpDead != null)
                    {
                        wakeUpDead.TriggerEvent();
                    }

                    CameraController.Instance.StopMoveRotation();
                    LevelController.Instance.GameOver(Enums.DeathType.EATEN);

                    if (anim != null)
                    {
                        anim.SetBool("onPlayer", false);
                        anim.SetBool("charDead", true);
                    }
                }
            }
        }

        playerOnPlatform = false;

        anim.SetBool("offPlayer", false);
        anim.SetBool("onPlayer", false);

        anim.ResetTrigger("OnPlayerTrigger");

        isPlayerFallOnPlatform = false;

        // Unlike the plain countdown, landings are allowed again at once, while
        // isAttackerExecuteLogicAttack stays true for 0.5 s longer.
        ResetPlayerOnPlatform();
        enableCollider = true;
        yield return new WaitForSeconds(0.5f);
        isAttackerExecuteLogicAttack = false;
        onPlayerEnterAttackerCorout = null;
	}

	/// <summary>
	/// Replaces the attacker countdown with the in-air bite, unless the player is already eaten.
	/// </summary>
	public void StartAttackerAnimation()
	{
		if (!PlayerController.Instance.isPlayerEat)
		{
			
			if (onPlayerEnterAttackerCorout != null)
			{
				StopCoroutine (onPlayerEnterAttackerCorout);
			}

			onPlayerEnterAttackerInAirCorout = StartCoroutine (OnPlayerEnterAttackerInAirCorout ());
		}
    }
    
    public override void OnColliderAttackerEnter(Collider other)
    {
    }

    /// <summary>
    /// Stops and slows the jump, shrinks the player after 0.05 s, and 0.15 s later marks them
    /// eaten, ends the game and plays the attacker's death animation. Without attackerPlatformPart,
    /// only the jump stops.
    /// </summary>
    IEnumerator OnPlayerEnterAttackerInAirCorout()
    {
        PlayerController.Instance.StopJump();

        if (attackerPlatformPart != null)
        {
            attackerPlatformPart.PlayAttaAnimation (true);
            CameraController.Instance.StopMoveRotation ();
            PlayerController.Instance.SlowJump();

            yield return new WaitForSeconds (0.05f);

            PlayerController.Instance.StartScaleToZero();

            yield return new WaitForSeconds (0.15f);

            CameraController.Instance.StopMoveRotation ();

            isEatAttacker = true;

            if (!PlayerController.Instance.isPlayerEat)
            {
                PlayerController.Instance.PlayEatAudio();
            }

            PlayerController.Instance.isPlayerEat = true;

            attackerPlatformPart.AttackerEatStartParticleSystem ();

            LevelController.Instance.GameOver(Enums.DeathType.EATEN);

            PlayerController.Instance.StopJumpCoroutine();
            PlayerController.Instance.StopJump();

            if (PlayerController.Instance.isPlayerEat)
            {
                attackerPlatformPart.PlayCharacterDied();
            }
            else
            {
                isAttackerClose = true;
            }

            topAttackerDead.TriggerEvent();
        }
	}

	/// <summary>
	/// Marks wake-up as pending and sends WakeUp after a random 0.4 to 1 s delay.
	/// </summary>
	public void PreWakeUpActivated()
	{
		isWakeUpActivate = true;

		if (anim != null)
		{
			StartCoroutine (WaitAndActivateAnimation ());
		}
	}

	private IEnumerator WaitAndActivateAnimation()
	{
		yield return new WaitForSeconds (UnityEngine.Random.Range (0.4f, 1f));
		// Reads isWakeUpActivate when the delay ends, so a DisableWakeUp during the delay cancels
		// the trigger.
		ActivatePreWakeUpLogic (isWakeUpActivate);
	}

	private void ActivatePreWakeUpLogic(bool activate)
	{
		if (activate)
		{
			anim.SetTrigger ("WakeUp");
			isWakeUpActivate = activate;
		}
	}

	private void DisableWakeUp()
	{
		if (isWakeUpActivate)
		{
			anim.SetTrigger ("WakeUpOff");
			isWakeUpActivate = false;
		}
	}

    /// <summary>
    /// Places the particle heightPartWakeUp above destinationTransform after secPartWakeUp seconds.
    /// The eat, save-me and fall particles follow the same pattern with their own offsets.
    /// </summary>
    private IEnumerator WaitAndActivateWakeUpParticle()
    {
        yield return new WaitForSeconds(secPartWakeUp);

        Vector3 particleActivatePosition = destinationTransform.position;
        particleActivatePosition.y += heightPartWakeUp;
        wakeUpParticle.transform.position = particleActivatePosition;

        wakeUpParticle.Play();
    }

    /// <summary>
    /// Ignored while the platform is attacking or about to attack. An attacker part plays a full
    /// swipe down, then a swipe up 0.12 s later; a plain part plays the light swipe down.
    /// </summary>
    public override void DoSwipeAction()
    {
        if (anim != null && isAllowSwipeDown())
        {
            anim.SetBool("AllowSwipe", true);
            // Pending up triggers are cleared so a queued up swipe cannot play before this down
            // swipe.
            anim.ResetTrigger("SwipeUpLight");
            anim.ResetTrigger("SwipeUp");
            if (isPartOfAttacker) 
            {
                AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(0);
                bool swipeDown = stateInfo.IsName("swipe_down");
                bool swipeDownEnd = stateInfo.IsName("swipe_down_end");
                bool swipeDownLoop = stateInfo.IsName("SwipeDownLoop");
                // A new swipe is allowed outside every swipe-down state, or in SwipeDownLoop once
                // normalizedTime reaches 0.9. For example, 0.95 or 1.2 passes, but 0.5 does not.
                if ((!swipeDown && !swipeDownEnd && !swipeDownLoop) || (swipeDownLoop && stateInfo.normalizedTime >= 0.9f))
                {
                    anim.SetTrigger("SwipeDown");
                    StartCoroutine(OnPlayerSwipeUpAction());
                }
            }
            else
            {
                anim.SetTrigger("SwipeDownLight");
            }
        }
    }

    IEnumerator OnPlayerSwipeUpAction()
    {
        yield return new WaitForSeconds(0.12f);
        // Re-checks the attack states, since an attack may have started during the 0.12 s.
        if (anim != null && isAllowSwipeDown())
        {

            anim.SetTrigger("SwipeUp");

        }
    }

    /// <summary>
    /// Swipes are refused in the base-layer states attack, before_attack, BeforeAttackLoop and
    /// swipe_down_end_light.
    /// </summary>
    bool isAllowSwipeDown()
    {
       
        AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(0);
        bool attack = stateInfo.IsName("attack");
        bool beforeAttac = stateInfo.IsName("before_attack");
        bool beforeAttackLoop = stateInfo.IsName("BeforeAttackLoop");
        bool light = stateInfo.IsName("swipe_down_end_light");
        
        if (attack || beforeAttackLoop || light || beforeAttac)
        {
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// Plays the light up swipe under the same state rule.
    /// </summary>
    public override void OnPressUp()
    {
        if (anim != null && isAllowSwipeDown())
        {
            anim.SetTrigger("SwipeUpLight");
        }
    }

    /// <summary>
    /// Revives the player after a death here. The platform becomes TIMED, landings are ignored, all
    /// countdowns stop and queued triggers reset. If the attacker ate the player, the attacker
    /// plays its save-me; otherwise this platform plays preSaveMeActivate and restores the player
    /// after 2.3 s. StartTest runs after 3 s unless ForceStartEnterAttacker runs it first.
    /// </summary>
    public override void ExecuteSaveMe()
    {
        base.ExecuteSaveMe();

        saveMeExecute = true;
        platformType = Enums.PlatformType.TIMED;
        if (isEatAttacker)
        {
            attackerPlatformPart.PlayCharacterSaveMe();
        }
        else
        {
            StartCoroutine(ResetEatState());
            if (isPartOfAttacker)
            {
                isAttackerExecuteLogicAttack = true;
                isAttackerClose = true;
            }
        }

        anim.ResetTrigger("OnPlayerTrigger");
        anim.ResetTrigger("SwipeUp");
        anim.ResetTrigger("SwipeDown");
        anim.ResetTrigger("DoAttac");
        anim.ResetTrigger("jump");

        anim.SetBool("offPlayer", false);
        anim.SetBool("onPlayer", false);
        anim.SetBool("AllowSwipe", true);

        // Stops all three countdown coroutines so none can eat the revived player.
        if (onPlayerEnterAttackerCorout != null)
        {
            StopCoroutine(onPlayerEnterAttackerCorout);
        }
        if (onPlayerEnterCorout != null)
        {
            StopCoroutine(onPlayerEnterCorout);
        }
        if (onPlayerEnterAttackerInAirCorout != null)
        {
            StopCoroutine(onPlayerEnterAttackerInAirCorout);
        }
        StartCoroutine(WaitAndStartSaveMeParticle());

        // Invoked by name; ForceStartEnterAttacker cancels it by the same name.
        Invoke("StartTest", 3f);
    }

    IEnumerator WaitAndStartSaveMeParticle()
    {
        yield return new WaitForSeconds(1.1f);
        StartSaveMeParticleSystem();
    }

    /// <summary>
    /// Restores the player's eat state after 2.3 s. Then, 7 s later, it clears the attacker flags
    /// and allows landings again.
    /// </summary>
    IEnumerator ResetEatState()
    {
        anim.SetTrigger("preSaveMeActivate");
        yield return new WaitForSeconds(2.3f);
        PlayerController.Instance.ResetEatState();

        yield return new WaitForSeconds(7f);

        isAttackerExecuteLogicAttack = false;
        isAttackerClose = false;
        enableCollider = true;
    }

    /// <summary>
    /// Fires jump and runs StartTest now, cancelling the pending 3 s Invoke so StartTest does not
    /// run twice.
    /// </summary>
    public override void ForceStartEnterAttacker()
    {
        anim.SetTrigger("jump");
        CancelInvoke("StartTest");
        StartTest();
    }

    /// <summary>
    /// Ends the save-me state and starts the attacker countdown in miss mode. That path runs even
    /// on an unlinked platform, waiting saveMeTimedDelay and then the phase-two countdown.
    /// </summary>
    void StartTest()
    {
        anim.SetBool("charDead", false);
        isAttackerClose = false;
        attacAfterSaveMe = true;
        allowExecuteCommandAttacker = true;
        playerOnPlatform = true;
        saveMeExecute = false;
        OnStartAttackerCoroutina(miss:true);
    }

    void StartEatParticleSystem()
    {
        StartCoroutine(WaitAndActivateEatParticle());
    }

    private IEnumerator WaitAndActivateEatParticle()
    {
        yield return new WaitForSeconds(secPartWakeUpEat);

        Vector3 particleActivatePosition = destinationTransform.position;
        particleActivatePosition.y += heightPartWakeUpEat;
        eatParticle.transform.position = particleActivatePosition;

        eatParticle.Play();
    }

    void StartSaveMeParticleSystem()
    {
        StartCoroutine(WaitAndActivateSaveMeParticle());
    }

    private IEnumerator WaitAndActivateSaveMeParticle()
    {
        yield return new WaitForSeconds(secPartWakeUpSaveMe);

        Vector3 particleActivatePosition = destinationTransform.position;
        particleActivatePosition.y += heightPartWakeUpSaveMe;
        saveMeParticle.transform.position = particleActivatePosition;

        saveMeParticle.Play();
    }


    void StartFallParticleSystem()
    {
        StartCoroutine(WaitAndActivateFallParticle());
    }

    private IEnumerator WaitAndActivateFallParticle()
    {
        yield return new WaitForSeconds(secPartFall);

        Vector3 particleActivatePosition = destinationTransform.position;
        particleActivatePosition.y += heightPartFallSaveMe;
        fallParticle.transform.position = particleActivatePosition;

        fallParticle.Play();
        // Starts the extra fall effect right after this platform's own fall particle.
        PlayFallParticleEffect();
    }

    /// <summary>
    /// Calls GameOver one second after it starts.
    /// </summary>
    private IEnumerator WaitAndGameOver()
    {
        yield return new WaitForSeconds(1f);

        LevelController.Instance.GameOver(Enums.DeathType.EATEN);
    }

    /// <summary>
    /// Attacker parts pass the hint to the attacker's hint object with this platform as the
    /// argument; other platforms use the base hint.
    /// </summary>
    public override void ExecuteHint()
    {
        if (isPartOfAttacker && attackerPlatformPart.hintObject != null)
        {
            attackerPlatformPart.hintObject.ExecuteHint(this);
        }
        else
        {
            base.ExecuteHint();
        }
    }

    /// <summary>
    /// When the attacker ate the player, the player is restored to full scale at the current
    /// platform's destination and screenShotDoing is set before the attacker shows its death pose.
    /// </summary>
    public override void SetAnimationStateDeath()
    {
        if (isPartOfAttacker && isEatAttacker)
        {
            PlayerController.Instance.screenShotDoing = true;
            PlayerController.Instance.transform.localScale = Vector3.one;
            PlayerController.Instance.transform.position = PlayerController.Instance.currentPlatform.destinationTransform.position;

            attackerPlatformPart.SetAnimationStateDeathAttacker();

        }
        else
        {
            base.SetAnimationStateDeath();
        }
        
    }

    /// <summary>
    /// Only raises a flag, which a running countdown reads at its next check. If no countdown is
    /// running, the next accepted landing clears it.
    /// </summary>
    public override void ResetTimeForPlatform()
    {
        resetTimeWait = true;

    }
}
