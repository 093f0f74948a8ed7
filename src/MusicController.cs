/*
 * Loops one music AudioSource and keeps it in step with SoundExtensions.IsMusicOn, which On both
 * stores and applies; Start applies the stored value.
 */
using UnityEngine;

public class MusicController : Singleton<MusicController>
{
	[SerializeField]
	private AudioSource musicSource;

	private void Start()
	{
		musicSource.loop = true;
		On(SoundExtensions.IsMusicOn);
	}

	public void On(bool isOn)
	{
		SoundExtensions.IsMusicOn = isOn;
		if (isOn)
		{
			if (!musicSource.isPlaying)
			{
				musicSource.Play();
			}
		}
		else
		{
			musicSource.Stop();
		}
	}
}
