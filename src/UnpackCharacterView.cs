/*
 * Runs the paid gift-box screen. OnEnable resets everything, sizes the widget to the screen and
 * starts the boxes' entrance and idle scale effects. OnSelectBox charges the character price and
 * moves, spins and opens the chosen box. A delayed white flash then hands off to ShowNewCharacter,
 * which asks WinCharacterController for the won character, spawns its prefab and shows the win
 * panel. Invoke calls methods by string name, so renaming StartBlickEffect or ShowNewCharacter
 * silently breaks that chain. The buyCharacter flag limits the reveal to once per OnEnable, and
 * the hidden rootButton marks that a box is already being opened.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UnpackCharacterView : BaseView 
{	
	public UIWidget mainWidget;
	
	[SerializeField] private UILabel priceLabel;

	public UILabel labelCoins;

	public GameObject WinPanel;

	/// <summary>
	/// Set by ShowNewCharacter and cleared by OnEnable; StartShowCharacter checks it so the reveal
	/// runs at most once per opening.
	/// </summary>
	private bool buyCharacter = false;

	[SerializeField] private Animator boxesAnimator;	
	
	[SerializeField] private GameObject perspectiveCamera;

	[SerializeField] private Light lightDirection;
	
	[SerializeField] private TweenScale boxesTweenAlpha;

	[SerializeField] private GameObject rootButton;
	
	[SerializeField] Transform centerOfBoxes;
	
	[SerializeField] public Material materialBoxOriginal;
	[SerializeField] Material materialBoxActive;
	[SerializeField] private TweenAlpha shadowForBox;
	/// <summary>
	/// Seconds over which the original box material fades out; OnSelectBox turns this into a
	/// per-frame alpha step.
	/// </summary>
	private float timeFade = 0.3f;
	Coroutine fadeOriginalMaterial;
	
	[SerializeField] private TweenAlpha whiteEffect;
	
	[SerializeField] private GameObject buttonTryAgain;
	
	[SerializeField] private GameObject objectHUD;
	
	[SerializeField] private TweenScale newCharLabelTweenScale;
	
	public bool isBoxSellected
	{
		get; private set;
	}
	
	[SerializeField] private GameObject rootForCharacter;
	private	GameObject characterObject;
	[SerializeField] UILabel characterNameLabel;
	
	[SerializeField] UILabel labelTryAgain;
	
	[SerializeField] AudioSource boxUnpackAudio;
	[SerializeField] AudioSource characterUlockAudio;

	[SerializeField] List<Mesh> meshList = new List<Mesh>();
	private List<Mesh> randomListOfMeshes = new List<Mesh>();
	
	Coroutine scaleEffectCoroutina;
	[SerializeField] private List<GiftBoxTrigger>  boxesGiftTrigerList = new List<GiftBoxTrigger>();
	
	[SerializeField] private ParticleSystem giftParticleSystem;

	private float durationWhiteEffect = 0.15f; 
	[SerializeField] private GameObject additionalOrthogonaryCamera;

	[SerializeField] private GameObject tryAgainUnActiveObject;
	
	public  AnaliticsEventTrigger shareButttonEventTrigger ;
	
	void OnEnable()
	{
		// OnTryAgain calls this method directly, so every step here must also work as a reset
		// while the view is already enabled.
		base.OnEnable();
				
		boxesAnimator.gameObject.SetActive(true);
				
		perspectiveCamera.SetActive(true);
		
		buyCharacter = false;
		
		// The widget is sized in UIRoot virtual pixels, so it fills the screen at any resolution;
		// see GetSizeWindow.
		mainWidget.width = (int)GetSizeWindow().x;
		mainWidget.height = (int)GetSizeWindow().y;
		
		UpdateCoins();
		
		WinPanel.SetActive(false);
		priceLabel.text = WinCharacterController.Instance.countCharacterPrice.ToString();
		
		// Removing the handler before adding it keeps exactly one subscription, even when
		// OnTryAgain re-runs this method without OnDisable.
		CoinsController.onCrystalValueChangeAction -= OnCrystalValueChangeAction;
		CoinsController.onCrystalValueChangeAction += OnCrystalValueChangeAction;
		
		boxesAnimator.SetTrigger("StartAnimation");
		lightDirection.gameObject.SetActive(true);
		lightDirection.intensity = 0.8f;
		// The material is a shared asset that FadeOriginalMaterial makes transparent, so it has to
		// be made opaque again for each new round.
		materialBoxOriginal.color = new Color32(255, 255, 255, 255);
		isBoxSellected = false;
		StartCoroutine(WaitAnShowHelText());
		
		shadowForBox.gameObject.SetActive(false);

		rootButton.SetActive(true); 
		whiteEffect.gameObject.SetActive(false);
		labelTryAgain.gameObject.SetActive(false);
		
		scaleEffectCoroutina = StartCoroutine(StartScaleEffect());
		additionalOrthogonaryCamera.SetActive(true);
		
		boxesAnimator.GetComponentInChildren<UIGrid>().Reposition();
		
		ThemeController.Instance.SetDefaultLightning();
	}

	void OnDisable()
	{		
		base.OnDisable();
		
		if (characterObject != null)
		{
			Destroy(characterObject);
		}

		lightDirection.gameObject.SetActive(false);

		// Leaves the white overlay disabled at its starting state, so a flash that was cut short
		// does not keep running after the view closes.
		ForceStopBlickEffect();
		
		if (scaleEffectCoroutina != null)
		{
			StopCoroutine(scaleEffectCoroutina);
		}
		
		additionalOrthogonaryCamera.SetActive(false);
		
		CoinsController.onCrystalValueChangeAction -= OnCrystalValueChangeAction;
	}
	
	IEnumerator WaitAnShowHelText()
	{
		// Keeps the boxes hidden for 0.3 s and then scales them from zero to full size over 0.2 s.
		// The same tween is reused in reverse by SetActive.
		boxesTweenAlpha.gameObject.SetActive(false);
		
		boxesTweenAlpha.enabled = false;

		yield return new WaitForSeconds(0.3f);

		boxesTweenAlpha.gameObject.SetActive(true);

		boxesTweenAlpha.enabled = false;
		
		boxesTweenAlpha.from = Vector3.zero;
		boxesTweenAlpha.to = Vector3.one;
		
		boxesTweenAlpha.duration = 0.2f;
		
		boxesTweenAlpha.ResetToBeginning();
		
		boxesTweenAlpha.enabled = true;
	}
	
	/// <summary>
	/// Hands out meshes from a shuffled queue, so each mesh in meshList comes up once per cycle
	/// before any repeats. The queue is refilled when it runs dry, and an empty meshList throws.
	/// </summary>
	public Mesh GetRandomMesh()
	{
		if (randomListOfMeshes.Count == 0)
		{
			GenerateNewRandomMesh();
		}

		if (randomListOfMeshes.Count == 0)
		{
			throw new System.Exception();
		}

		Mesh temp = randomListOfMeshes.First();
		randomListOfMeshes.RemoveAt(0);
		return temp;
	}

	void GenerateNewRandomMesh()
	{
		List<Mesh> tempList = new List<Mesh>(meshList);

		// Picks a random remaining element each pass until none are left, which gives a uniform
		// random order.
		while (tempList.Count != 0)
		{
			int index = UnityEngine.Random.Range(0, tempList.Count);
			randomListOfMeshes.Add(tempList[index]);
			tempList.RemoveAt(index);
		}
	}	
	
	void OnCrystalValueChangeAction(int i)
	{
		UpdateCoins();
	}
	
	void UpdateCoins()
	{
		labelCoins.text = CoinsController.Instance.countOfCoins.ToString();
	}
	
	public void OnSelectBox(GiftBoxTrigger giftBox)
	{
		// Too few coins sends the player back through OnClickBackButton. Otherwise the price is
		// charged before any animation starts.
		int price = WinCharacterController.Instance.countCharacterPrice;

		if(CoinsController.Instance.countOfCoins >= price)
		{
			CoinsController.Instance.MinusCoins(price);
			
			giftBox.Material.material = materialBoxActive;
			
			// The alpha step makes the fade last about timeFade seconds. For example, deltaTime
			// 0.016 gives 0.016/0.3*255 = 13.6, truncated to 13, so about 20 frames go from 255 to
			// 0. The clamp keeps the step at least 1 so the loop always finishes.
			StartCoroutine(FadeOriginalMaterial(255, 0, Mathf.Clamp((int)((Time.deltaTime / timeFade) * 255.0f), 1, 255)));
			
			isBoxSellected = true;
			
			//#box tween position
			TweenPosition tPos = giftBox.gameObject.AddComponent<TweenPosition>();
			
			tPos.enabled = false;
			
			tPos.from = giftBox.transform.localPosition;
			tPos.to = centerOfBoxes.localPosition;
			tPos.method = UITweener.Method.EaseInOut;
			tPos.duration = 0.3f;
			tPos.ResetToBeginning();
			
			tPos.enabled = true;
			
			//#box tween rotation 
			TweenRotation tRotation = giftBox.gameObject.AddComponent<TweenRotation>();
			
			tRotation.enabled = false;
			
			tRotation.from = giftBox.transform.eulerAngles;
			
			// Each axis's two options name the same angle modulo 360 (-110 and 250, 30 and 390,
			// and 375 equals 15), so the final pose is the same either way. Only the tweened path
			// changes with the box's current angle.
			tRotation.to = new Vector3(375f, giftBox.transform.eulerAngles.y < 180f? -110: 250
		                                          ,
		                                          giftBox.transform.eulerAngles.z < 180f? 30: 390);
			tRotation.method = UITweener.Method.EaseInOut;
			tRotation.duration = 0.3f;
		
			tRotation.ResetToBeginning();
			
			tRotation.enabled = true;
			
			shadowForBox.gameObject.SetActive(true);
			
			shadowForBox.enabled = false;
			
			shadowForBox.from = 0f;
			shadowForBox.to = 0.4f;
			shadowForBox.duration = 0.3f;
			
			shadowForBox.ResetToBeginning();
			
			shadowForBox.enabled = true;
			
			giftBox.BoxAnimator.enabled = true;
			
			giftBox.BoxAnimator.SetTrigger("boxUnpack");
			
			// Called by name one second later so the flash starts after the unpack animation has
			// run for a while.
			Invoke("StartBlickEffect", 1f);
			
			// Hiding rootButton here also makes OnClickBackButton do nothing until the next
			// OnEnable.
			SetActive(false);
			
			SoundExtensions.PlayEffect(boxUnpackAudio, true);
			
			// Stops the idle pulsing so it does not scale boxes during the unpack.
			if (scaleEffectCoroutina != null)
			{
				StopCoroutine(scaleEffectCoroutina);
			}
		}
		else 
		{
			OnClickBackButton();
		}
	}

	/// <summary>
	/// Toggles the button root, then shrinks the boxes from full size to zero in 0.1 s. The shrink
	/// runs whatever isActive is.
	/// </summary>
	void SetActive(bool isActive)
	{
		rootButton.SetActive(isActive);
		
		boxesTweenAlpha.enabled = false;
		
		boxesTweenAlpha.from = Vector3.one;
		boxesTweenAlpha.to = Vector3.zero;
		
		boxesTweenAlpha.duration = 0.1f;
		
		boxesTweenAlpha.ResetToBeginning();
		
		boxesTweenAlpha.enabled = true;
	}
	
	/// <summary>
	/// Lowers alpha from 'from' toward 'to' by delta once per frame. The clamp stops it from going
	/// below 'to', so the last frame lands exactly on it. If from is not greater than to, nothing
	/// happens.
	/// </summary>
	IEnumerator FadeOriginalMaterial(int from = 0, int to = 0, int delta = 1)
	{
		while(from > to)
		{	
			yield return null;
			
			from -= delta;
			
			from = Mathf.Clamp(from, to, from);
			
			materialBoxOriginal.color = new Color32(255, 255, 255, (byte)from);
		}
	}
	
	/// <summary>
	/// After a 3 s pause, pulses every box once per round in random order, 0.2 s apart, then waits
	/// 3 s and repeats. It runs until OnSelectBox or OnDisable stops it.
	/// </summary>
	IEnumerator StartScaleEffect()
	{			
		yield return new WaitForSeconds(3f);
		while(true)
		{
			List<GiftBoxTrigger> boxesTempTriggerList = new List<GiftBoxTrigger>(boxesGiftTrigerList);
			while(boxesTempTriggerList.Count > 0)
			{
				int index = Random.Range(0, boxesTempTriggerList.Count);
				boxesTempTriggerList[index].StartScaleEffect(); 
				boxesTempTriggerList.RemoveAt(index);
				
				yield return new WaitForSeconds(0.2f);
			}
			yield return new WaitForSeconds(3f);
		}
	}
	
	void StartBlickEffect()
	{		
		boxesAnimator.gameObject.SetActive(false);
		
		// The flash fades in almost instantly. Its one-shot onFinished handler starts the reveal,
		// then reuses the same tween to fade back out over 0.4 s. A second one-shot handler
		// deactivates the overlay when that fade ends.
		whiteEffect.gameObject.SetActive(true);
		
		whiteEffect.enabled = false;
		whiteEffect.from = 0f;
		whiteEffect.to = 1f;
		whiteEffect.duration = 0.001f;
		whiteEffect.ResetToBeginning();
		
		EventDelegate.Add(whiteEffect.onFinished, ()=> 
		                          {
									StartShowCharacter();
									
									shadowForBox.gameObject.SetActive(false);
		                           
									whiteEffect.enabled = false;
									whiteEffect.from = 1f;
									whiteEffect.to = 0f;
									whiteEffect.duration = 0.4f;
									EventDelegate.Add(whiteEffect.onFinished, ()=>whiteEffect.gameObject.SetActive(false), true);
		            				whiteEffect.ResetToBeginning();
		            				whiteEffect.enabled = true;	
		            				}, true);

		whiteEffect.enabled = true;
	}
	
	void ForceStopBlickEffect()
	{
		whiteEffect.enabled = false;
		
		whiteEffect.from = 1f;
		whiteEffect.to = 0f;
		whiteEffect.duration = durationWhiteEffect;
		whiteEffect.ResetToBeginning();

		whiteEffect.enabled = false;
	}
	
	void StartShowCharacter()
	{
		// Repeated onFinished callbacks cannot queue a second reveal, because ShowNewCharacter
		// sets buyCharacter.
		if (buyCharacter == false)
		{
			Invoke("ShowNewCharacter", 0.2f);
		}
	}
	
	
	void ShowNewCharacter() 
	{
		buyCharacter = true;
		
		WinPanel.SetActive(true);
		
		UpdateButtonTryAgain(WinCharacterController.Instance.CanUseNewCharacterAgain());
	
		StartCoroutine(WaitAndShowHudElement());
		
		UnlockCharacter winCharacter = WinCharacterController.Instance.GetWinCharacter();
		
		characterNameLabel.text = winCharacter.characterConfig.name;


		// The try-again label shows only when the character won was already owned. A new character
		// gets particles and the animated 'new' label.
		labelTryAgain.gameObject.SetActive(!winCharacter.isNewCharacter);
		
		if (winCharacter.isNewCharacter)
		{
			giftParticleSystem.Play(true);	
		}
		
		UpdateLabelNew(winCharacter.isNewCharacter);
		
		InstantiateCharacter(winCharacter.characterConfig);
	}
	
	void InstantiateCharacter(CharacterConfig characterConfig)
	{
		// Only one spawned character exists at a time. The previous one is destroyed before the
		// prefab at characterConfig.path is loaded from Resources.
		if (characterObject != null)
		{
			Destroy(characterObject);
		}
		
		characterObject = NGUITools.AddChild(rootForCharacter, (GameObject)Resources.Load(characterConfig.path, typeof(GameObject)));
		
		// The negative z scale mirrors the model along depth. The 600 factor scales it up to the
		// UI's pixel units.
		characterObject.transform.localScale = new Vector3(600, 600, -600);
		
		characterObject.transform.localPosition = new Vector3(0f, -140f, -100f);


		// This overwrites the position set on the line above, so the character sits at the root's
		// origin.
		characterObject.transform.localPosition = new Vector3(0f, 0f, 0f);

		lightDirection.intensity = 0.4f;
		
		rootForCharacter.layer = 10;

		characterAnimator = characterObject.GetComponent<Animator>();

		if (characterAnimator != null)
		{
			characterAnimator.SetTrigger("apear");
		}
		
		// Passing true includes inactive children, so every part of the character moves to layer
		// 10, including parts enabled later.
		foreach (Transform tr in rootForCharacter.GetComponentsInChildren<Transform>(true))
		{
			tr.gameObject.layer = 10;
		}
	}
	
	void UpdateLabelNew(bool isNewCharacter = false)
	{
		newCharLabelTweenScale.gameObject.SetActive(isNewCharacter);

		if (isNewCharacter)
		{	
			newCharLabelTweenScale.enabled = false;

			newCharLabelTweenScale.from = Vector3.zero;
			newCharLabelTweenScale.to = Vector3.one;
			newCharLabelTweenScale.duration = 0.3f;
			
			// The 1.4 s delay holds the label back until the character's appear animation has had
			// time to play.
			newCharLabelTweenScale.delay = 1.4f;

			
			
			newCharLabelTweenScale.ResetToBeginning();
			
			newCharLabelTweenScale.enabled = true;
		}
	}

	void UpdateButtonTryAgain(bool isActive = false)
	{
		buttonTryAgain.SetActive(isActive);
		tryAgainUnActiveObject.SetActive(!isActive);
	}
	
	Animator characterAnimator;
	
	/// <summary>
	/// Hides the HUD for half a second after the win panel appears, then shows it again.
	/// </summary>
	IEnumerator WaitAndShowHudElement()
	{
		ObjectSetActive(false);
		
		yield return new WaitForSeconds(0.5f);
		
		ObjectSetActive(true);
	}

	public void ObjectSetActive(bool isActive = false)
	{
		objectHUD.SetActive(isActive);
	}

	public void OnShareButtonClick()
	{
		WinCharacterController.Instance.ShareCharacter();
		shareButttonEventTrigger.TriggerEvent();
	}
	
	public void OnPlayButtonClick()
	{
		WinCharacterController.Instance.OnClickPlay();

		ViewManager.Instance.ShowGameView(true);
	}
	
	public void OnClickBackButton()
	{
		// An inactive rootButton means a box is already being unpacked, so leaving through the
		// lose view is blocked.
		if(rootButton.activeSelf)
		{
			ViewManager.Instance.ShowLoseView(false, false);
		}
	}
	
	public void OnTryAgain()
	{
		OnEnable();
	}

	/// <summary>
	/// Converts the screen size into UIRoot virtual pixels. For example, with activeHeight 720 on a
	/// 1920x1080 screen the factor is 720/1080 = 0.667, which gives 1280x720. Ceil rounds
	/// fractional sizes up.
	/// </summary>
	Vector2 GetSizeWindow()
	{
		UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		float screenProcent = (float)uiRoot.activeHeight / Screen.height;

		Vector2 sizeScreen = new Vector2(Mathf.Ceil(Screen.width * screenProcent), Mathf.Ceil(Screen.height * screenProcent));
		return sizeScreen;
	}
}
