using UnityEngine;
using System;

public class CreditItem : MonoBehaviour 
{
	public UILabel empoloymentLabel;
	public UILabel nameNameLabel;
	public UILabel nameLastNameLabel;

	public void UpdateLabel(int i)
	{
		if (String.IsNullOrEmpty(InfoSettings.Instance.developerInfo[i].employment))
		{
			// Labels hidden here are never shown again by this class, so each row expects to be
			// filled once.
			empoloymentLabel.gameObject.SetActive(false);
        }
		else
		{
			empoloymentLabel.text = InfoSettings.Instance.developerInfo[i].employment;
		}

		if(!String.IsNullOrEmpty(InfoSettings.Instance.developerInfo[i].employment) && InfoSettings.Instance.developerInfo[i].employment.Contains("Copyright"))
		{
			empoloymentLabel.color = Color.white;
		}
		
		if (String.IsNullOrEmpty(InfoSettings.Instance.developerInfo[i].name))
		{
			nameNameLabel.gameObject.SetActive(false);
		}
		else
		{
			nameNameLabel.text =InfoSettings.Instance.developerInfo[i].name;
		}

		if (String.IsNullOrEmpty(InfoSettings.Instance.developerInfo[i].lastName))
		{
			nameLastNameLabel.gameObject.SetActive(false);
		}
		else
		{
			// Only the last-name field goes through the version substitution.
			nameLastNameLabel.text = LocalizationDescription(InfoSettings.Instance.developerInfo[i].lastName);
		}
	}

	private string LocalizationDescription(string text)
	{
		if (text.Contains("###VERSION###"))
		{
			// Replaces every "###VERSION###" with the bundle version and build number, so bundle
			// 1.4 with build 52 reads "1.4 (52)".
			return (text.Replace("###VERSION###",Version.BundleVersion.ToString() + " ("+Version.BuildNumber.ToString()+")"));
		}
		else
			return (text);
	}
}
