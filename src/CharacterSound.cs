/*
 * Plays a character's idle sounds at random intervals, in a shuffled order that uses each sound
 * once before reshuffling. The loop starts on the "StartCharacterSound" message and stops on
 * "StopCharactertSound"; both are subscribed only while the component is enabled.
 * CharacterPlayJumpAudio picks a jump sound with a configurable percentage chance.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class CharacterSound : MonoBehaviour
{
	[SerializeField]
	float minTimeStep;
	[SerializeField]
	float maxTimeStep;

	[SerializeField]
	private List<AudioSource> charactertAudioList = new List<AudioSource>();
	private List<int> randomList = new List<int>();

	[SerializeField]
	bool useRandomJumpAudio = true;
	[SerializeField]
	int jumpAudioProbability = 50;
	[SerializeField]
	private List<AudioSource> charactertJumpsAudioList = new List<AudioSource>();
	private List<int> randomJumpList = new List<int>();

	Coroutine soundCoroutina;

	private void OnEnable()
	{
		Messenger.AddListener("StartCharacterSound", StartCharactertSound);
		Messenger.AddListener("StopCharactertSound", StopCharactertSound);

	}

	private void OnDisable()
	{
		Messenger.RemoveListener("StartCharacterSound", StartCharactertSound);
		Messenger.RemoveListener("StopCharactertSound", StopCharactertSound);
	}

	void StopCharactertSound()
	{
		if(soundCoroutina != null)
		{
			StopCoroutine(soundCoroutina);
		}
	}

	/// <summary>
	/// Stopping the previous loop first keeps at most one sound loop running.
	/// </summary>
	void StartCharactertSound()
	{
		if(soundCoroutina != null)
		{
			StopCoroutine(soundCoroutina);
		}
		soundCoroutina = StartCoroutine(SoundCoroutina());
	}

	IEnumerator SoundCoroutina()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(minTimeStep, maxTimeStep));

			int index = GetNextAudio();

			// An empty sound list yields -1 and ends the loop.
			if(index != -1 && index < charactertAudioList.Count)
			{
				charactertAudioList[index].PlayEffect(true);
			}
			else
			{
				break;
			}
		}
	}

	int GetNextAudio()
	{
		if(randomList.Count == 0)
		{
			GenerateNewRandomList();
		}

		if(randomList.Count > 0)
		{
			int index = randomList[0];
			randomList.RemoveAt(0);
			return index;
		}
		return -1;
	}

	/// <summary>
	/// Draws indices at random and skips repeats until each index appears once; three sources might
	/// give [2, 0, 1].
	/// </summary>
	void GenerateNewRandomList()
	{
		randomList.Clear();
		int index = 0;

		if(charactertAudioList.Count > 0)
		{
			while(randomList.Count < charactertAudioList.Count)
			{
				index = Random.Range(0, charactertAudioList.Count);
				if(randomList.Contains(index))
				{
					continue;
				}
				else
				{
					randomList.Add(index);
				}
			}
		}
	}

	#region Jump audio
	/// <summary>
	/// When isAllow is false, the returned source is null.
	/// </summary>
	public AudioSource CharacterPlayJumpAudio(out bool isAllow)
	{
		int index = GetNextJumpAudio();

		if(index != -1 && index < charactertJumpsAudioList.Count)
		{
			isAllow = true;
			return charactertJumpsAudioList[index];
		}

		isAllow = false;
		return null;
	}

	int GetNextJumpAudio()
	{
		// The roll is 0 to 100 inclusive, so a setting of 50 plays on 51 of 101 outcomes, and 0
		// still plays on a roll of 0.
		int probabilityNum = Random.Range(0, 101);
		if(jumpAudioProbability >= probabilityNum)
		{
			// Without shuffling, the first jump source is always chosen; the caller's count check
			// covers an empty list.
			if(!useRandomJumpAudio)
			{
				return 0;
			}

			if(randomJumpList.Count == 0)
			{
				GenerateNewJumpRandomList();
			}
			
			if(randomJumpList.Count > 0)
			{
				int index = randomJumpList[0];
				randomJumpList.RemoveAt(0);
				return index;
			}
			return -1;
		}
		return -1;
	}

	void GenerateNewJumpRandomList()
	{
		randomJumpList.Clear();
		int index = 0;
		
		if(charactertJumpsAudioList.Count > 0)
		{
			while(randomJumpList.Count < charactertJumpsAudioList.Count)
			{
				index = Random.Range(0, charactertJumpsAudioList.Count);
				if(randomJumpList.Contains(index))
				{
					continue;
				}
				else
				{
					randomJumpList.Add(index);
				}
			}
		}
	}

	#endregion
}
