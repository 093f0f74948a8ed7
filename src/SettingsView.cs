/*
 * Drives a settings screen with three toggles (sound effects, music, daily notification), each
 * animating a button through a position tween, a color tween and an icon alpha tween. On enable it
 * loads settings and snaps each toggle to its stored state without playing an animation. A click
 * flips the state and plays the animation from the old look to the new one. The three groups
 * repeat one pattern: a ForceSet method that parks the tweens at the current state, and a Set
 * method that stores the new state and plays the tweens. Other handlers save settings, switch
 * views, restore purchases and open the about view.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Reflection;
using HyperCasual.AnalyticFirebase;

public class SettingsView : BaseView {

	public UIGrid gridRectTransform;
	public GameObject settingsFieldPrefabGameObject;
	/// <summary>
	/// Holds the field objects that DestroySettingFields removes; that method empties the list
	/// after each pass, so no object is destroyed twice.
	/// </summary>
	public List<GameObject> settingFieldGameObjects = new List<GameObject>();

	[SerializeField]
	private GameObject SettingsDebugView;

	[SerializeField]
	private GameObject SettingsDebugButton;

	[SerializeField]
	private AnaliticsEventTrigger restorePurchaseAnaliticsEventTrigger;

	#region Vibration
	[SerializeField]
	private TweenPosition soundTweenPosition;
	[SerializeField]
	private TweenColor soundTweenColor;
	[SerializeField]
	private TweenAlpha iconSoundTweenAlpha;
	/// <summary>
	/// Length in seconds of every toggle tween in all three groups; with 0.1 a toggle moves the
	/// button 15 units down and dims its icon from alpha 1 to 0.5 in a tenth of a second.
	/// </summary>
	private float timeDuration = 0.1f;
	#endregion

	#region Music
	[SerializeField]
	private TweenPosition musicTweenPosition;
	[SerializeField]
	private TweenColor musicTweenColor;
	[SerializeField]
	private TweenAlpha iconMusicTweenAlpha;
	#endregion

	#region Notification
	[SerializeField]
	private TweenPosition notificationTweenPosition;
	[SerializeField]
	private TweenColor notificationTweenColor;
	[SerializeField]
	private TweenAlpha iconNotificationTweenAlpha;
	#endregion

	#region Override Methods
	/// <summary>
	/// LoadSettings runs before the toggles are drawn; the three calls then show the current flags
	/// with no animation, and the debug button starts hidden each time the view opens.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();
		SettingsManager.Instance.LoadSettings();
		OnEnableActivateButton();
		OnEnableActivateMusicButton();
		OnEnableActivateNotificationButton();
		SettingsDebugButton.SetActive(false);
	}

    /// <summary>
    /// Leaving the view removes any generated setting fields and hides both debug objects, so the
    /// next OnEnable starts from the same hidden state.
    /// </summary>
    public override void OnDisable()
	{
		base.OnDisable();
		DestroySettingFields();
		SettingsDebugButton.SetActive(false);
		SettingsDebugView.SetActive(false);
	}
	#endregion

	#region Setting Fields
	private void CreateSettingFields() 
	{
		Type settings = typeof(Settings);
		foreach (FieldInfo fieldInfo in settings.GetFields()) {
			var showAttribute = Attribute.GetCustomAttribute(fieldInfo, typeof(ShowField)) as ShowField;
			if(showAttribute != null) {
				var settingsField = Instantiate(settingsFieldPrefabGameObject);
				var tempSettingField = settingsField.GetComponent<SettingField>();
				tempSettingField.fieldLabelText.text = fieldInfo.Name;
				tempSettingField.inputField.value = fieldInfo.GetValue(SettingsManager.Instance.settings).ToString();
				
				var tempFieldInfo = fieldInfo;
				tempSettingField.inputField.onChange.Add(new EventDelegate(() => {
					OnSettingsFieldEndEdit(tempFieldInfo, tempSettingField.inputField.value);
				}));

				settingsField.transform.SetParent(gridRectTransform.transform);
				settingsField.transform.localScale = Vector3.one;
				settingFieldGameObjects.Add(settingsField);

			}
		}
		StartCoroutine(Delayed());
	}

	private void OnSettingsFieldEndEdit(FieldInfo fieldInfo, string value) 
	{
		fieldInfo.SetValue(SettingsManager.Instance.settings, Convert.ChangeType(value, fieldInfo.FieldType));
	}

	IEnumerator Delayed()
	{
		yield return new WaitForEndOfFrame();
		gridRectTransform.gameObject.SetActive(true);
		gridRectTransform.enabled = true;
	}

	/// <summary>
	/// Hides the grid first, then destroys each tracked object; with an empty list it only hides
	/// the grid.
	/// </summary>
	private void DestroySettingFields() 
	{
		gridRectTransform.gameObject.SetActive(false);
		foreach (var settingFieldGameObject in settingFieldGameObjects) {
			Destroy(settingFieldGameObject);
		}
		settingFieldGameObjects.Clear();
	}
	#endregion

	#region Buttons
	/// <summary>
	/// Settings are saved before the game view is shown, so the game starts with the values held by
	/// SettingsManager.
	/// </summary>
	public void OnPlayButton() 
	{
		//set all setting manager datas
		SettingsManager.Instance.SaveSettings();
		ViewManager.Instance.ShowGameView(true);
	}

	/// <summary>
	/// Asks ViewManager for the lose view; unlike OnPlayButton, it does not save settings first.
	/// </summary>
	public void OnBackEvent() {
		ViewManager.Instance.ShowLoseView(false, false);
	}
	#endregion

	#region Gameplay Vibration
	/// <summary>
	/// Runs on enable to snap the sound toggle to the current effects flag without playing.
	/// </summary>
	void OnEnableActivateButton() {
		ForceSet(SoundExtensions.IsEffectsOn);
	}

	/// <summary>
	/// Negates the current flag, so each click flips the state once.
	/// </summary>
	public void OnClickSoundButton() {
		SetSoundButton(!SoundExtensions.IsEffectsOn);
	}

	/// <summary>
	/// Sets up the tweens for the current state and rewinds them with ResetToBeginning while they
	/// stay disabled, so the button shows the start values without animating. The on state (true)
	/// starts at position zero, color (39,164,255) and alpha 1; the off state starts at y -15,
	/// color (19,77,120) and alpha 0.5. The alpha tween gets start false for the same reason.
	/// </summary>
	void ForceSet(bool isActive) {
		if(isActive) {
			soundTweenPosition.enabled = false;
			soundTweenPosition.from = Vector3.zero;
			soundTweenPosition.to = new Vector3(0, -15, 0);
			soundTweenPosition.method = UITweener.Method.EaseInOut;
			soundTweenPosition.duration = timeDuration;
			soundTweenPosition.ResetToBeginning();

			soundTweenColor.enabled = false;
			soundTweenColor.duration = timeDuration;
			soundTweenColor.from = new Color32(39, 164, 255, 255);
			soundTweenColor.to = new Color32(19, 77, 120, 255);
			soundTweenColor.method = UITweener.Method.EaseInOut;
			soundTweenColor.ResetToBeginning();

			ActivateTweenAlpha(iconSoundTweenAlpha, GetTweenAlphaStructure(1f, 0.5f, timeDuration, false));
		}
		else {
			soundTweenPosition.enabled = false;
			soundTweenPosition.from = new Vector3(0, -15, 0);
			soundTweenPosition.to = Vector3.zero;
			soundTweenPosition.duration = timeDuration;
			soundTweenPosition.method = UITweener.Method.EaseInOut;
			soundTweenPosition.ResetToBeginning();

			soundTweenColor.enabled = false;
			soundTweenColor.from = new Color32(19, 77, 120, 255);
			soundTweenColor.to = new Color32(39, 164, 255, 255);
			soundTweenColor.duration = timeDuration;
			soundTweenColor.method = UITweener.Method.EaseInOut;
			soundTweenColor.ResetToBeginning();

			ActivateTweenAlpha(iconSoundTweenAlpha, GetTweenAlphaStructure(0.5f, 1f, timeDuration, false));
		}
	}

	/// <summary>
	/// Writes the new flag first, then animates. Turning off (false) runs from zero to y -15, from
	/// the light to the dark blue, and from alpha 1 to 0.5; turning on runs the reverse. Each tween
	/// is disabled while its fields change and rewound before it starts, so it plays from its start
	/// rather than continuing from where the last toggle left it.
	/// </summary>
	void SetSoundButton(bool isActive) {
		SoundExtensions.IsEffectsOn = isActive;
		if(!isActive) {
			soundTweenPosition.enabled = false;
			soundTweenPosition.from = Vector3.zero;
			soundTweenPosition.to = new Vector3(0, -15, 0);
			soundTweenPosition.method = UITweener.Method.EaseInOut;
			soundTweenPosition.duration = timeDuration;
			soundTweenPosition.ResetToBeginning();

			// Re-enabling after the rewind is what starts playback.
			soundTweenPosition.enabled = true;

			soundTweenColor.enabled = false;
			soundTweenColor.duration = timeDuration;
			soundTweenColor.from = new Color32(39, 164, 255, 255);
			soundTweenColor.to = new Color32(19, 77, 120, 255);
			soundTweenColor.method = UITweener.Method.EaseInOut;
			soundTweenColor.ResetToBeginning();

			soundTweenColor.enabled = true;

			ActivateTweenAlpha(iconSoundTweenAlpha, GetTweenAlphaStructure(1f, 0.5f, timeDuration));
		}
		else {
			soundTweenPosition.enabled = false;
			soundTweenPosition.from = new Vector3(0, -15, 0);
			soundTweenPosition.to = Vector3.zero;
			soundTweenPosition.duration = timeDuration;
			soundTweenPosition.method = UITweener.Method.EaseInOut;
			soundTweenPosition.ResetToBeginning();

			soundTweenPosition.enabled = true;

			soundTweenColor.enabled = false;
			soundTweenColor.from = new Color32(19, 77, 120, 255);
			soundTweenColor.to = new Color32(39, 164, 255, 255);
			soundTweenColor.duration = timeDuration;
			soundTweenColor.method = UITweener.Method.EaseInOut;
			soundTweenColor.ResetToBeginning();

			soundTweenColor.enabled = true;

			ActivateTweenAlpha(iconSoundTweenAlpha, GetTweenAlphaStructure(0.5f, 1f, timeDuration));
		}
	}

	/// <summary>
	/// Applies the same disable, set, rewind sequence as the position and color tweens, then
	/// enables the tween only when start is true; with false the icon just shows the from alpha.
	/// </summary>
	void ActivateTweenAlpha(TweenAlpha tweenAlpha, TweenAlphaStructure tweenParams) {
		tweenAlpha.enabled = false;
		tweenAlpha.from = tweenParams.from;
		tweenAlpha.to = tweenParams.to;
		tweenAlpha.method = tweenParams.methodTween;
		tweenAlpha.duration = tweenParams.duration;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.enabled = tweenParams.start;
	}

	/// <summary>
	/// Packs alpha tween parameters with EaseInOut fixed. isActive defaults to true, so callers
	/// that omit it get a tween that plays, while the ForceSet methods pass false to snap.
	/// </summary>
	TweenAlphaStructure GetTweenAlphaStructure(float from, float to, float duration, bool isActive = true) {
		TweenAlphaStructure temp = new TweenAlphaStructure();
		temp.from = from;
		temp.to = to;
		temp.duration = duration;
		temp.methodTween = UITweener.Method.EaseInOut;
		temp.start = isActive;
		return temp;
	}

	/// <summary>
	/// Parameter bundle for ActivateTweenAlpha; as a struct it is passed by value, so each call
	/// gets its own copy.
	/// </summary>
	struct TweenAlphaStructure {
		public float from;
		public float to;
		public float duration;
		public UITweener.Method methodTween;
		public bool start;
	}
	#endregion

	#region Music
	/// <summary>
	/// Runs the same snap-on-enable step for music, reading SoundExtensions.IsMusicOn.
	/// </summary>
	void OnEnableActivateMusicButton() {
		ForceSetMusic(SoundExtensions.IsMusicOn);
	}

	/// <summary>
	/// Flips the state read from IsMusicOn; the new value goes to MusicController and is not
	/// written to a flag here.
	/// </summary>
	public void OnClickMusicButton() {
		SetMusicButton(!SoundExtensions.IsMusicOn);
	}

	/// <summary>
	/// Mirrors ForceSet for the music tweens, with the same start values for each state.
	/// </summary>
	void ForceSetMusic(bool isActive) {
		if(isActive) {
			musicTweenPosition.enabled = false;
			musicTweenPosition.from = Vector3.zero;
			musicTweenPosition.to = new Vector3(0, -15, 0);
			musicTweenPosition.method = UITweener.Method.EaseInOut;
			musicTweenPosition.duration = timeDuration;
			musicTweenPosition.ResetToBeginning();

			musicTweenColor.enabled = false;
			musicTweenColor.duration = timeDuration;
			musicTweenColor.from = new Color32(39, 164, 255, 255);
			musicTweenColor.to = new Color32(19, 77, 120, 255);
			musicTweenColor.method = UITweener.Method.EaseInOut;
			musicTweenColor.ResetToBeginning();

			ActivateTweenAlpha(iconMusicTweenAlpha, GetTweenAlphaStructure(1f, 0.5f, timeDuration, false));
		}
		else {
			musicTweenPosition.enabled = false;
			musicTweenPosition.from = new Vector3(0, -15, 0);
			musicTweenPosition.to = Vector3.zero;
			musicTweenPosition.duration = timeDuration;
			musicTweenPosition.method = UITweener.Method.EaseInOut;
			musicTweenPosition.ResetToBeginning();

			musicTweenColor.enabled = false;
			musicTweenColor.from = new Color32(19, 77, 120, 255);
			musicTweenColor.to = new Color32(39, 164, 255, 255);
			musicTweenColor.duration = timeDuration;
			musicTweenColor.method = UITweener.Method.EaseInOut;
			musicTweenColor.ResetToBeginning();

			ActivateTweenAlpha(iconMusicTweenAlpha, GetTweenAlphaStructure(0.5f, 1f, timeDuration, false));
		}
	}

	/// <summary>
	/// Mirrors SetSoundButton for music, except that the new state goes to
	/// MusicController.Instance.On before the animation instead of being stored in a flag.
	/// </summary>
	void SetMusicButton(bool isActive) {

		MusicController.Instance.On (isActive);
	
		if(!isActive) {
			musicTweenPosition.enabled = false;
			musicTweenPosition.from = Vector3.zero;
			musicTweenPosition.to = new Vector3(0, -15, 0);
			musicTweenPosition.method = UITweener.Method.EaseInOut;
			musicTweenPosition.duration = timeDuration;
			musicTweenPosition.ResetToBeginning();

			musicTweenPosition.enabled = true;

			musicTweenColor.enabled = false;
			musicTweenColor.duration = timeDuration;
			musicTweenColor.from = new Color32(39, 164, 255, 255);
			musicTweenColor.to = new Color32(19, 77, 120, 255);
			musicTweenColor.method = UITweener.Method.EaseInOut;
			musicTweenColor.ResetToBeginning();

			musicTweenColor.enabled = true;

			ActivateTweenAlpha(iconMusicTweenAlpha, GetTweenAlphaStructure(1f, 0.5f, timeDuration));
		}
		else {
			musicTweenPosition.enabled = false;
			musicTweenPosition.from = new Vector3(0, -15, 0);
			musicTweenPosition.to = Vector3.zero;
			musicTweenPosition.duration = timeDuration;
			musicTweenPosition.method = UITweener.Method.EaseInOut;
			musicTweenPosition.ResetToBeginning();

			musicTweenPosition.enabled = true;

			musicTweenColor.enabled = false;
			musicTweenColor.from = new Color32(19, 77, 120, 255);
			musicTweenColor.to = new Color32(39, 164, 255, 255);
			musicTweenColor.duration = timeDuration;
			musicTweenColor.method = UITweener.Method.EaseInOut;
			musicTweenColor.ResetToBeginning();

			musicTweenColor.enabled = true;

			ActivateTweenAlpha(iconMusicTweenAlpha, GetTweenAlphaStructure(0.5f, 1f, timeDuration));
		}
	}
	#endregion

	#region Notification
	/// <summary>
	/// Snaps the notification toggle to DailyReminderAlert.isNotificationOn.
	/// </summary>
	void OnEnableActivateNotificationButton() {
		ForceSetNotification(DailyReminderAlert.isNotificationOn);
	}

	public void OnClickNotificationButton() {
		SetNotificationButton(!DailyReminderAlert.isNotificationOn);
	}

	/// <summary>
	/// Mirrors ForceSet for the notification tweens.
	/// </summary>
	void ForceSetNotification(bool isActive) {
		if(isActive) {
			notificationTweenPosition.enabled = false;
			notificationTweenPosition.from = Vector3.zero;
			notificationTweenPosition.to = new Vector3(0, -15, 0);
			notificationTweenPosition.method = UITweener.Method.EaseInOut;
			notificationTweenPosition.duration = timeDuration;
			notificationTweenPosition.ResetToBeginning();

			notificationTweenColor.enabled = false;
			notificationTweenColor.duration = timeDuration;
			notificationTweenColor.from = new Color32(39, 164, 255, 255);
			notificationTweenColor.to = new Color32(19, 77, 120, 255);
			notificationTweenColor.method = UITweener.Method.EaseInOut;
			notificationTweenColor.ResetToBeginning();

			ActivateTweenAlpha(iconNotificationTweenAlpha, GetTweenAlphaStructure(1f, 0.5f, timeDuration, false));
		}
		else {
			notificationTweenPosition.enabled = false;
			notificationTweenPosition.from = new Vector3(0, -15, 0);
			notificationTweenPosition.to = Vector3.zero;
			notificationTweenPosition.duration = timeDuration;
			notificationTweenPosition.method = UITweener.Method.EaseInOut;
			notificationTweenPosition.ResetToBeginning();

			notificationTweenColor.enabled = false;
			notificationTweenColor.from = new Color32(19, 77, 120, 255);
			notificationTweenColor.to = new Color32(39, 164, 255, 255);
			notificationTweenColor.duration = timeDuration;
			notificationTweenColor.method = UITweener.Method.EaseInOut;
			notificationTweenColor.ResetToBeginning();

			ActivateTweenAlpha(iconNotificationTweenAlpha, GetTweenAlphaStructure(0.5f, 1f, timeDuration, false));
		}
	}

	/// <summary>
	/// Stores the new flag in DailyReminderAlert.isNotificationOn, then animates like
	/// SetSoundButton: off moves to y -15, darkens and dims, and on reverses it.
	/// </summary>
	void SetNotificationButton(bool isActive) {
		DailyReminderAlert.isNotificationOn = isActive;
		if(!isActive) {
			notificationTweenPosition.enabled = false;
			notificationTweenPosition.from = Vector3.zero;
			notificationTweenPosition.to = new Vector3(0, -15, 0);
			notificationTweenPosition.method = UITweener.Method.EaseInOut;
			notificationTweenPosition.duration = timeDuration;
			notificationTweenPosition.ResetToBeginning();

			notificationTweenPosition.enabled = true;

			notificationTweenColor.enabled = false;
			notificationTweenColor.duration = timeDuration;
			notificationTweenColor.from = new Color32(39, 164, 255, 255);
			notificationTweenColor.to = new Color32(19, 77, 120, 255);
			notificationTweenColor.method = UITweener.Method.EaseInOut;
			notificationTweenColor.ResetToBeginning();

			notificationTweenColor.enabled = true;

			ActivateTweenAlpha(iconNotificationTweenAlpha, GetTweenAlphaStructure(1f, 0.5f, timeDuration));
		}
		else {
			notificationTweenPosition.enabled = false;
			notificationTweenPosition.from = new Vector3(0, -15, 0);
			notificationTweenPosition.to = Vector3.zero;
			notificationTweenPosition.duration = timeDuration;
			notificationTweenPosition.method = UITweener.Method.EaseInOut;
			notificationTweenPosition.ResetToBeginning();

			notificationTweenPosition.enabled = true;

			notificationTweenColor.enabled = false;
			notificationTweenColor.from = new Color32(19, 77, 120, 255);
			notificationTweenColor.to = new Color32(39, 164, 255, 255);
			notificationTweenColor.duration = timeDuration;
			notificationTweenColor.method = UITweener.Method.EaseInOut;
			notificationTweenColor.ResetToBeginning();

			notificationTweenColor.enabled = true;

			ActivateTweenAlpha(iconNotificationTweenAlpha, GetTweenAlphaStructure(0.5f, 1f, timeDuration));
		}
	}
	#endregion

	#region Restore
	/// <summary>
	/// The analytics event is triggered right after RestorePurchase returns, without checking any
	/// result.
	/// </summary>
	public void OnRestoreClick() {
		ShopManager.Instance.RestorePurchase();
		restorePurchaseAnaliticsEventTrigger.TriggerEvent();
	}
	#endregion

	#region AboutView
	public void OnAboutViewOpen() {
		ViewManager.Instance.ShowAboutView();
	}
	#endregion
}
