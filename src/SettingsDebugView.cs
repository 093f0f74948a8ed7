/*
 * Builds a debug panel with one editable row per public Settings field that carries ShowField.
 * Rows are created on enable after the settings are loaded and destroyed on disable. Each edit
 * writes straight back into SettingsManager's settings object. The grid is shown one frame after
 * the rows are built, so it lays them out once they exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class SettingsDebugView : MonoBehaviour
{
	public UIGrid gridRectTransform;

	public GameObject settingsFieldPrefabGameObject;

	public List<GameObject> settingFieldGameObjects = new List<GameObject>();

	public static bool fpsActivate = false;

	public void OnBackButton()
	{
		base.gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		SettingsManager.Instance.LoadSettings();
		CreateSettingFields();
	}

	public void OnClickFps()
	{
		fpsActivate = !fpsActivate;
	}

	private void CreateSettingFields()
	{
		FieldInfo[] fields = typeof(Settings).GetFields();
		foreach (FieldInfo fieldInfo in fields)
		{
			// Fields without ShowField get no row.
			if (Attribute.GetCustomAttribute(fieldInfo, typeof(ShowField)) is ShowField)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(settingsFieldPrefabGameObject);
				SettingField tempSettingField = gameObject.GetComponent<SettingField>();
				tempSettingField.fieldLabelText.text = fieldInfo.Name;
				// The current value is turned into a string for display, so a null field value
				// would throw here.
				tempSettingField.inputField.value = fieldInfo.GetValue(SettingsManager.Instance.settings).ToString();
				// A separate variable gives each lambda its own field rather than the shared loop
				// variable.
				FieldInfo tempFieldInfo = fieldInfo;
				tempSettingField.inputField.onChange.Add(new EventDelegate(delegate
				{
					OnSettingsFieldEndEdit(tempFieldInfo, tempSettingField.inputField.value);
				}));
				gameObject.transform.SetParent(gridRectTransform.transform);
				gameObject.transform.localScale = Vector3.one;
				settingFieldGameObjects.Add(gameObject);
			}
		}
		StartCoroutine(Delayed());
	}

	private IEnumerator Delayed()
	{
		yield return new WaitForEndOfFrame();
		gridRectTransform.gameObject.SetActive(true);
		gridRectTransform.enabled = true;
	}

	private void OnSettingsFieldEndEdit(FieldInfo fieldInfo, string value)
	{
		try
		{
			// Convert.ChangeType parses the text into the field's own type, such as int or float.
			fieldInfo.SetValue(SettingsManager.Instance.settings, Convert.ChangeType(value, fieldInfo.FieldType));
		}
		catch (FormatException)
		{
			// a cleared or half-typed number keeps the setting's last value until the text is a number again
		}
	}

	public void OnDisable()
	{
		DestroySettingFields();
	}

	private void DestroySettingFields()
	{
		// The grid is hidden first, so the next Delayed call re-enables it and lays out the new
		// rows.
		gridRectTransform.gameObject.SetActive(false);
		foreach (GameObject settingFieldGameObject in settingFieldGameObjects)
		{
			UnityEngine.Object.Destroy(settingFieldGameObject);
		}
		settingFieldGameObjects.Clear();
	}
}
