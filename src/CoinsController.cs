/*
 * Keeps the player's coin balance in PlayerPrefs as two values: countOfCoins is the balance shown,
 * and countOfCoinsReal is the balance it moves toward. Catching coins raises both at once.
 * WinCoins and MinusCoinsWithEffect change the real value first, then step the shown value toward
 * it one frame at a time, raising onCrystalValueChangeAction on each step. CollectedCurrency
 * counts only coins caught since Initialize.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class CoinsController : MonoBehaviour
{
	static CoinsController instance;
	public static CoinsController Instance {
		get {
			return instance;
		}
	}
	void Awake()
	{
		instance = this;
	}
	public Coins tenCoins;
	public Coins twentyFiveCoints;
	/// <summary>
	/// Every write calls PlayerPrefs.Save, so the tick animation saves once per frame while it
	/// runs.
	/// </summary>
	public int countOfCoins {
		set {
			PlayerPrefs.SetInt ("countOfCoins", value);
			PlayerPrefs.Save ();
		}
		get {
			return PlayerPrefs.GetInt ("countOfCoins", 0);
		}
	}

	public int countOfCoinsReal {
		set {
			PlayerPrefs.SetInt ("countOfCoinsReal", value);
			PlayerPrefs.Save ();
		}
		get {
			return PlayerPrefs.GetInt ("countOfCoinsReal", 0);
		}
	}

	public void Initialize()
	{
		CollectedCurrency = 0;
	}

	public Transform GetTenCentCoins()
	{
		var coins = Instantiate (tenCoins);
		return coins.GetComponent<Coins> ().transform;
	}

	public Transform GetTwentyFiveCentCoins()
	{
		var coins = Instantiate (twentyFiveCoints);
		return coins.GetComponent<Coins> ().transform;
	}

	/// <summary>
	/// Starts as an empty lambda so callers can invoke it without a null check.
	/// </summary>
	public static Action<int> onCrystalValueChangeAction = (a) => {};
	public int CollectedCurrency;
	public AudioSource coinsCatchAudio;

	public void CatchCoins(Coins coins)
	{
		coins.gameObject.SetActive (false);
		if(coins.countOfCoints > 0)
		{
			countOfCoins += coins.countOfCoints;
			countOfCoinsReal += coins.countOfCoints;
			coinsCatchAudio.PlayEffect(true);
			onCrystalValueChangeAction(countOfCoins);
			CollectedCurrency += coins.countOfCoints;
		}
	}

	public void WinCoins(int _countCoins)
	{
		if(_countCoins > 0)
		{
			countOfCoinsReal += _countCoins;
			StopAllCoroutines ();
			// The per-frame step is the amount times deltaTime over tickTime, with a minimum of 1.
			// For 300 coins at deltaTime 0.016 this gives 3.2, cast to 3 per frame, so the count
			// finishes in about 1.6 s. For 50 coins it gives 0.53, which casts to 0 and is clamped
			// to 1.
			StartCoroutine (StartTickAnimation(countOfCoins, countOfCoinsReal, Mathf.Clamp((int)(Time.deltaTime/tickTime * (float)_countCoins), 1, _countCoins)));
		}
	}

	float tickTime = 1.5f;

	IEnumerator StartTickAnimation(int i = 0, int score = 0, int delta = 1, bool isPlus = true)
	{
		if (isPlus) {
			while (i < score) {
				yield return null;
				i += delta;
				i = Mathf.Clamp (i, 0, score);
				countOfCoins = i;
				onCrystalValueChangeAction (countOfCoins);
			}
		}
		else
		{
			while (i > score) {
				yield return null;
				i -= delta;
				i = Mathf.Clamp (i, score, i);
				countOfCoins = i;
				onCrystalValueChangeAction (countOfCoins);
			}
		}
	}

	public void ClearCoins()
	{
		countOfCoins = 0;
		countOfCoinsReal = 0;
	}

	/// <summary>
	/// The guard reads the shown balance. The shown value is then set straight to the new real
	/// balance, ending any running tick animation.
	/// </summary>
	public void MinusCoins(int _countCoins)
	{
		if(_countCoins > 0 && countOfCoins - _countCoins >= 0)
		{
			StopAllCoroutines ();
			countOfCoinsReal -= _countCoins;
			countOfCoins = countOfCoinsReal;
			onCrystalValueChangeAction (countOfCoins);
		}
	} 

	public bool MinusCoinsWithEffect(int _countCoins)
	{
		if(_countCoins > 0 && countOfCoins - _countCoins >= 0)
		{
			countOfCoinsReal -= _countCoins;
			StopAllCoroutines ();
			StartCoroutine (StartTickAnimation(countOfCoins, countOfCoinsReal, 
				Mathf.Clamp((int)(Time.deltaTime/tickTime * (float)_countCoins), 1, _countCoins), countOfCoins < countOfCoinsReal));
			return true;
		}
		return false;
	} 
}
