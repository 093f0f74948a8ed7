/*
 * Base class for platforms the player jumps between. It holds scene transforms and per-platform
 * values, set from SettingsManager or a ScenarioComponent through Init, and places coins or a
 * best-score marker on destinationTransform. Player contact enters through OnTriggerEnter, which
 * after a 0.2 s post-enable lockout sets playerOnPlatform and hands off to the subclass's
 * PlayerJumpedOnPlatform. Empty virtual hooks let subclasses react to other events. Landing
 * particles come from the current character's particle, re-created on Awake, on Init and on the
 * "UpdateParticle" message, with jumpParticleSystem as the fallback.
 */
using System;
using System.Collections;
using AssemblyCSharp;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public abstract class Platform : MonoBehaviour
{
    public Enums.PlatformType platformType;
    public Enums.PlatformDirection platformDirection;
    public Enums.CoinsType coinsType;

    public Transform destinationTransform;
    public Transform midPointTransform;
    public Transform cameraPointTransform;
    public Transform cameraFallPointTransform;
    public Transform rootForCoin;

    public Transform leftDirection;
    public Transform rightDirection;
    public Transform fallDirection;
    public Transform centerPosition;

    public Switcher switcher;

    /// <summary>
    /// Captured 0.5 s after enable or Init by WaitAndSetDestPosition.
    /// </summary>
    public Vector3 originalDestinationPLayerPosition;
    public bool isPlatformSwitcher;
    /// <summary>
    /// Set from settings or scenario; OnActivateCurrency sets it to 0 when a coin is placed.
    /// </summary>
    public int wakeUpPprobability;
    public float timedPlatformDelay;
    
    [SerializeField] public HintObject hintObject;
    [SerializeField] public HintObject additionalHintObject;
    [SerializeField] private ParticleSystem jumpParticleSystem;

    /// <summary>
    /// Read from settings on every access; MortalPlatfrom uses it to shorten its countdown.
    /// </summary>
    protected float timedForcedAttackDelay
    {
        get { return SettingsManager.Instance.settings.timedForcedAttackDelay; }
    }

    protected Animator _anim;

    protected Animator anim
    {
        get
        {
            if (_anim == null)
            {
            }

            return _anim;
        }
    }

    protected bool _playerOnPlatform;

    protected bool playerOnPlatform
    {
        get { return _playerOnPlatform; }
        set { _playerOnPlatform = value; }
    }

    public abstract void PlayerJumpedOnPlatform(Collider other);

    /// <summary>
    /// Public and not virtual, so a subclass that declares its own Awake must call this or _anim
    /// stays unset.
    /// </summary>
    public void Awake()
    {
        _anim = gameObject.GetComponent<Animator>();
        InstantiateParticleSystems();
    }

    /// <summary>
    /// Re-initialises from global settings, removes any coin and best-score marker, and rebuilds
    /// the landing particle.
    /// </summary>
    public void Init()
    {
        playerOnPlatform = false;
        coinsType = Enums.CoinsType.none;
        wakeUpPprobability = SettingsManager.Instance.WakeUpProbability;
        timedPlatformDelay = SettingsManager.Instance.TimedPlatformDelay;
        scoreIncrement = true;
        if (isActiveAndEnabled)
        {
            StartCoroutine(WaitAndSetDestPosition());
        }

        if (bestScoreObject != null)
        {
            Destroy(bestScoreObject.gameObject);
        }

        if (coins != null)
        {
            Destroy(coins.gameObject);
        }

        InstantiateParticleSystems();
    }

    /// <summary>
    /// Re-initialises from a scenario entry. When active, platforms with a coin root get a random
    /// layer 1 weight between 0.01 and 1, and a coin is spawned if the type asks for one.
    /// </summary>
    public void Init(ScenarioComponent scenarioComponent)
    {
        playerOnPlatform = false;
        coinsType = scenarioComponent.CoinsType;
        wakeUpPprobability = scenarioComponent.WakeUpProbability;
        timedPlatformDelay = scenarioComponent.TimedPlatformDelay;
        scoreIncrement = true;

        if (bestScoreObject != null)
        {
            Destroy(bestScoreObject.gameObject);
            bestScoreObject = null;
        }

        if (coins != null)
        {
            Destroy(coins.gameObject);
            coins = null;
        }

        if (isActiveAndEnabled)
        {
            StartCoroutine(WaitAndSetDestPosition());
            if (rootForCoin != null)
            {
                weight = Random.Range(0.01f, 1f);
                anim.SetLayerWeight(1, weight);
            }

            OnActivateCurrency();
        }

        InstantiateParticleSystems();
    }

    public void ReactivateCoin()
    {
    }

    public void ResetScore()
    {
        scoreIncrement = false;
    }

    /// <summary>
    /// playerOnPlatform stays true during an upward jump and is cleared for every other jump. The
    /// jump animation is skipped while the player is being eaten.
    /// </summary>
    public void OnJumpStarted()
    {
        if (PlayerController.Instance.isJumping &&
            PlayerController.Instance.currentJumpDirection == PlayerController.JumpDirection.Up)
        {
        }
        else
        {
            playerOnPlatform = false;
        }


        if (anim != null)
        {
            anim.SetBool("offPlayer", true);
            anim.SetBool("onPlayer", false);
            if (!PlayerController.Instance.isPlayerEat)
            {
                JumpAction();
            }
        }
    }

    /// <summary>
    /// The listener added here is removed in OnDisable. Each enable restarts the 0.2 s collider
    /// lockout.
    /// </summary>
    protected void OnEnable()
    {
        Messenger.AddListener("UpdateParticle", InstantiateParticleSystems);
        playerOnPlatform = false;
        scoreIncrement = true;
        if (isActiveAndEnabled)
        {
            StartCoroutine(WaitAndSetDestPosition());
        }

        waitAndAllowCollider = WaitAndAllowCollider();
        StartCoroutine(waitAndAllowCollider);
    }

    /// <summary>
    /// Restores coin type and timing values to the settings defaults, so a reused platform does not
    /// keep scenario values.
    /// </summary>
    protected void OnDisable()
    {
        playerOnPlatform = false;
        coinsType = Enums.CoinsType.none;
        wakeUpPprobability = SettingsManager.Instance.WakeUpProbability;
        timedPlatformDelay = SettingsManager.Instance.TimedPlatformDelay;
        Messenger.RemoveListener("UpdateParticle", InstantiateParticleSystems);
    }

    public virtual void ForceJumpAnimation()
    {
    }

    public virtual void ForceStartEnterAttacker()
    {
    }

    public virtual void OnChangeTypeOnTimed()
    {
    }

    public virtual void OnPressUp()
    {
    }

    public virtual void OnPlayerFall()
    {
    }

    public virtual void OnTriggerExit(Collider other)
    {
    }

    public virtual void OnJumpPlayerPrevious()
    {
    }

    public virtual void DoSwipeAction()
    {
    }

    public virtual void OnColliderAttackerEnter(Collider other)
    {
    }

    public virtual void ExecuteSaveMe()
    {
    }

    public virtual void ResetPlayerOnPlatform()
    {
        playerOnPlatform = false;
    }

    /// <summary>
    /// Default landing reaction; MortalPlatfrom overrides it completely.
    /// </summary>
    public virtual void OnPlayerLand()
    {
        if (anim != null)
        {
            anim.SetTrigger("OnPlayerTrigger");
        }
    }
    
    /// <summary>
    /// Reacts only to the player while not already on this platform, not being eaten, and after the
    /// lockout. playerOnPlatform is set before PlayerJumpedOnPlatform so repeated entries are
    /// ignored until it is reset. The best-score marker is removed on every trigger entry, from any
    /// collider.
    /// </summary>
    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(Tag.Player) && !playerOnPlatform && !PlayerController.Instance.isPlayerEat &&
            allowCollider)
        {
            if (!PlayerController.Instance.isFalling)
            {
                JumpAction();   
            }
            
            playerOnPlatform = true;
            PlayerJumpedOnPlatform(other);
        }

        DestorBestScoreObject();
    }

    public float crouchDuration = 0.3f;
    /// <summary>
    /// ResetScore clears it; enable and Init set it back to true.
    /// </summary>
    public bool scoreIncrement = true;

    private IEnumerator WaitAndSetDestPosition()
    {
        yield return new WaitForSeconds(0.5f);
        originalDestinationPLayerPosition = destinationTransform.position;
    }

    private IEnumerator waitAndAllowCollider;

    private bool allowCollider;

    private Transform coins;

    /// <summary>
    /// Runs only when no coin exists, a coin type is set and rootForCoin is assigned. typeone
    /// spawns a ten-cent coin and typetwo a twenty-five-cent coin, each under destinationTransform
    /// with wake-up probability 0. If a best-score marker is present, the coin is skipped and the
    /// type becomes none.
    /// </summary>
    private void OnActivateCurrency()
    {
        if (coins == null && coinsType != Enums.CoinsType.none && rootForCoin != null)
        {
            if (coinsType == Enums.CoinsType.typeone)
            {
                    wakeUpPprobability = 0;
                    if (bestScoreObject == null)
                    {
                        coins = CoinsController.Instance.GetTenCentCoins();
                        coins.parent = destinationTransform;
                        coins.localPosition = Vector3.zero;
                    }
                    else
                    {
                        coinsType = Enums.CoinsType.none;
                    }
            }
            else if (coinsType == Enums.CoinsType.typetwo)
            {
                    wakeUpPprobability = 0;
                    if (bestScoreObject == null)
                    {
                        coins = CoinsController.Instance.GetTwentyFiveCentCoins();
                        coins.parent = destinationTransform;
                        coins.localPosition = Vector3.zero;
                    }
                    else
                    {
                        coinsType = Enums.CoinsType.none;
                    }
            }
        }
    }

    /// <summary>
    /// Ignores trigger contact for 0.2 s after each enable.
    /// </summary>
    private IEnumerator WaitAndAllowCollider()
    {
        allowCollider = false;
        yield return new WaitForSeconds(0.2f);
        allowCollider = true;
    }

    /// <summary>
    /// On layer 2, re-fires "jump" only if char_jump is not playing or is at least 29% through
    /// (normalizedTime 0.15 is skipped, 0.3 passes), "jump" reads false, and the next state hash
    /// differs from the current one.
    /// </summary>
    private void JumpAction()
    {
        var waitPerc = 0.29f;
        if (anim != null)
        {
            var state = anim.GetCurrentAnimatorStateInfo(2);
            var jumpState = state.IsName("char_jump");
            if ((!jumpState || (jumpState && state.normalizedTime >= waitPerc)))
            {
                if (!anim.GetBool("jump"))
                {
                    if (anim.GetNextAnimatorStateInfo(2).fullPathHash != anim.GetCurrentAnimatorStateInfo(2).fullPathHash)
                    {
                        anim.SetTrigger("jump");
                    }
                }
            }
        }
    }

    public void UpdateCoinsPosition()
    {
    }
    
    [SerializeField] private float heightPartJump = 1f;
    [SerializeField] private float secPartJump = 0.1f;

    protected void StartJumParticleSystem()
    {
        StartCoroutine(WaitAndActivateLandParticle());
    }

    private IEnumerator WaitAndActivateLandParticle()
    {
        yield return new WaitForSeconds(secPartJump);
        PlayLandParticle();
    }

    private ParticleSystem targetParticleSystem;

    /// <summary>
    /// Prefers the character's landing particle and falls back to jumpParticleSystem, placed
    /// heightPartJump above destinationTransform.
    /// </summary>
    private void PlayLandParticle()
    {
        targetParticleSystem = null;
        if (particlesEffect != null)
        {
            targetParticleSystem = particlesEffect;
        }

        if (targetParticleSystem == null)
        {
            targetParticleSystem = jumpParticleSystem;
        }
        
        var target = new Vector3();
        target = destinationTransform.position;
        target.y += heightPartJump;

        targetParticleSystem.transform.position = target;
        targetParticleSystem.Play();
    }

    public void PlayFallParticleEffect()
    {
        PlayLandParticle();
    }
    
    public float weight;
    
    private ParticleSystem particlesEffect;
    
    [SerializeField] private GameObject particleEffectsRoot;

    /// <summary>
    /// Destroys the previous instance before creating a new one, so each platform holds at most one
    /// character particle.
    /// </summary>
    private void InstantiateParticleSystems()
    {
        if (particlesEffect != null)
        {
            Destroy(particlesEffect.gameObject);
        }


        if (PlayerController.Instance.GetCurrentCharactersLandingParticle() != null)
        {
            particlesEffect =
                PlayerController.Instance.GetCurrentCharactersLandingParticle().InstantiateParticle(particleEffectsRoot);
        }
    }

    /// <summary>
    /// Uses additionalHintObject only when hintObject is missing.
    /// </summary>
    public virtual void ExecuteHint()
    {
        if (hintObject != null)
        {
            hintObject.ExecuteHint(this);
        }else if (additionalHintObject != null)
        {
            additionalHintObject.ExecuteHint(this);
        }
    }

    private BestScoreObject bestScoreObject;

    /// <summary>
    /// Removes any coin and adds the best-score marker under destinationTransform; while it exists,
    /// OnActivateCurrency places no coin.
    /// </summary>
    public void ActivateBestScoreObject()
    {
        if (coins != null)
        {
            Destroy(coins.gameObject);
        }
        var go = NGUITools.AddChild(destinationTransform.gameObject, Singleton<ScoreManager>.Instance.BestScoreObjectPrefab.gameObject);
        bestScoreObject = go.GetComponent<BestScoreObject>();
    }

    public void DeactivateBestScoreObject()
    {
        if (bestScoreObject != null)
        {
            Destroy(bestScoreObject.gameObject);
        }
    }

    /// <summary>
    /// Delegates removal to the marker's own DestroyObject, unlike Init and
    /// DeactivateBestScoreObject, which call Destroy directly.
    /// </summary>
    private void DestorBestScoreObject()
    {
        if (bestScoreObject != null)
        {
            bestScoreObject.DestroyObject();
        }
    }

    /// <summary>
    /// Jumps layer 0 straight to "attack" at normalized time 0.345.
    /// </summary>
    public virtual void SetAnimationStateDeath()
    {
        anim.Play("attack", 0, 0.345f);
    }

    /// <summary>
    /// No-op by default; MortalPlatfrom overrides it to shorten its countdown.
    /// </summary>
    public virtual void ResetTimeForPlatform()
    {
        
    }
}
