/*
 * Links the label and input of one debug setting row.
 */
using UnityEngine;

public class SettingField : MonoBehaviour
{
	public UILabel fieldLabelText;

	public UIInput inputField;
}
