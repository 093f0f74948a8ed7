/*
 * Runs a timed free-gift tile: it builds the tile's label and type from the saved gift state,
 * ranks the tile through GetPriority and pays coins through GetGift. Gift count, next-gift time,
 * tier-list position and a games-played counter all live in PlayerPrefs, so they survive restarts.
 * PlayerController.onCountChange adds to the games counter, while Start, a change of tile type and
 * OnTileShow zero it. Until GetCurrentTileData has run, the tile type is none and GetPriority
 * returns 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class BonusController : Singleton<BonusController>,  ITileComponent
{
	/// <summary>
	/// PlayerPrefs key of the games-played counter that drives the priority; OnCountChange adds one
	/// and ResetParametrs sets it to 0.
	/// </summary>
	private const string _gamesPlayedKey = "GamesPlayedBonus";

	public event UpdateTileData TileDataRefresh;

#region Analitics
	[SerializeField]
	private AnaliticsEventTrigger freeGiftButtonShowAnaliticsEventTrigger;

	[SerializeField]
	private AnaliticsEventTrigger freeGiftButtonClickedAnaliticsEventTrigger;

	[SerializeField]
	private AnaliticsEventTrigger freeGiftOpenAnaliticsEventTrigger;

	[SerializeField]
	private AnaliticsEventTrigger freeGiftButtonEarnedAnaliticsEventTrigger;

	/// <summary>
	/// If no gift has been taken yet or the next-gift time has been reached, the tile is a button;
	/// otherwise it is a notification that shows the remaining time. When the tile type changes,
	/// the games counter is reset.
	/// </summary>
	public TileData GetCurrentTileData()
	{
		if (tileData == null) {
			tileData = new TileData (this);
		}

		// forceShow is cleared first on every call, so a true value set below lasts only until the
		// next call.
		forceShow = false;

		if (giftCount == 0) {
			tileData.UpdateTileData(Localization. Get("lbl_gift_get"), spriteName, Enums.TileType.button, Enums.TileColorShem.Blue, Enums.TileColorShem.LightBlue, 0.2f, 0.2f);

		} else if (TimeUtils.GetTimeStamp () >= giftNextTime) {
			tileData.UpdateTileData(Localization. Get("lbl_gift_get_2"), spriteName, Enums.TileType.button, Enums.TileColorShem.Blue, Enums.TileColorShem.LightBlue, 0.2f, 0.2f);
		} else {
			string line = Localization.Get ("lbl_gift_left_time") + " " + GetLeftTime ();
			tileData.UpdateTileData (line, spriteName, Enums.TileType.notification, Enums.TileColorShem.Blue, true);
		}

		// Moving from none or notification to button restarts the counter. Coming from none, one
		// game is counted at once. Coming from notification, forceShow gives the full button
		// priority right away.
		if (tileData.TileType == Enums.TileType.button && (useTyleType == Enums.TileType.none || useTyleType == Enums.TileType.notification)) {
			ResetParametrs();

			if(useTyleType == Enums.TileType.none)
			{
				OnCountChange();
			}
			else if(useTyleType == Enums.TileType.notification)
			{
				forceShow = true;
			}

			useTyleType = Enums.TileType.button;

		} else if (tileData.TileType == Enums.TileType.notification && (useTyleType == Enums.TileType.none || useTyleType == Enums.TileType.button)) {
			ResetParametrs();

			if(useTyleType == Enums.TileType.none)
			{
				OnCountChange();
			}

			useTyleType = Enums.TileType.notification;
		}

		if(TileDataRefresh != null)
		{
		}

		return tileData;
	}

	/// <summary>
	/// Returns the high priority once enough games have passed, otherwise the low one (both low
	/// values are 0). Before the first OnTileShow of this tile type, the threshold is the Start
	/// setting; after it, the Gap setting. Example: Start 3, Gap 5, button already shown, 4 games
	/// played, so the low value is returned.
	/// </summary>
	public int GetPriority()
	{
		if (forceShow) {
			return GiftRewardButtonPriority;
		}

		if (useTyleType == Enums.TileType.button) {
			if(isButtonSessionUse)
			{
				if(gamesPlayed >= GiftRewardButtonGap)
				{
					return GiftRewardButtonPriority;
				}
				else
				{
					return GiftRewardButtonPriorityLow;
				}
			}
			else
			{
				if(gamesPlayed >= GiftRewardButtonStart)
				{
					return GiftRewardButtonPriority;
				}
				else
				{
					return GiftRewardButtonPriorityLow;
				}
			}
		} else if (useTyleType == Enums.TileType.notification) {

			if(isNotificationSessionUse)
			{
				if(gamesPlayed >= GiftRewardNotificationGap)
				{
					return GiftRewardNotificationPriority;
				}
				else
				{
					return GiftRewardNotificationPriorityLow;
				}
			}
			else
			{
				if(gamesPlayed >= GiftRewardNotificationStart)
				{
					return GiftRewardNotificationPriority;
				}
				else
				{
					return GiftRewardNotificationPriorityLow;
				}
			}
		}

		// Type none means GetCurrentTileData has not run yet.
		return 0;
	}

	public string GetTileText()
	{
		if (giftCount == 0) {
			return Localization. Get("lbl_gift_get");
		} else if (TimeUtils.GetTimeStamp () > giftNextTime) {
			return Localization. Get("lbl_gift_get_2");
		} else {
			return Localization. Get ("lbl_gift_left_time") + " " + GetLeftTime ();
		}
	}

	#endregion

	public void OnClickEvent()
	{
		ViewManager.Instance.ShowGiftView ();
		freeGiftButtonClickedAnaliticsEventTrigger.TriggerEvent ();
	}

	private TileData tileData;

	string spriteName = "icon_pinata";
	int GiftRewardButtonPriorityLow = 0;

	int GiftRewardNotificationPriorityLow = 0;

	/// <summary>
	/// All tuning values below are read from SettingsManager on every access, not cached.
	/// </summary>
	private int[] GiftRewardTiers
	{
		get
		{
			return SettingsManager.Instance.settings.giftRewardTiers;
		}
	}

	private int GiftRewardFirstGameTiers
	{
		get
		{
			return SettingsManager.Instance.settings.giftRewardFirstGameTiers;
		}
	}

	private int GiftRewardButtonStart
	{
		get
		{
			return SettingsManager.Instance.settings.giftRewardButtonStart;
		}
	}

	private int GiftRewardButtonGap
	{
		get
		{
			return SettingsManager.Instance.settings.giftRewardButtonGap;
		}
	}

	private int GiftRewardButtonPriority
	{
		get
		{
			return SettingsManager.Instance.settings.giftRewardButtonPriority;
		}
	}

	private int GiftRewardNotificationStart
	{
		get
		{
			return SettingsManager.Instance.settings.giftRewardNotificationStart;
		}
	}

	private int GiftRewardNotificationGap
	{
		get
		{
			return SettingsManager.Instance.settings.giftRewardNotificationGap;
		}
	}

	private int GiftRewardNotificationPriority
	{
		get
		{
			return SettingsManager.Instance.settings.giftRewardNotificationPriority;
		}
	}

	private int GiftRewardGap
	{
		get
		{
			return SettingsManager.Instance.settings.giftRewardGap;
		}
	}

	/// <summary>
	/// Tile type last produced by GetCurrentTileData.
	/// </summary>
	private  Enums.TileType useTyleType = Enums.TileType.none;
	/// <summary>
	/// Set by OnTileShow and kept only in memory, so a new instance goes back to the Start
	/// thresholds.
	/// </summary>
	private bool isButtonSessionUse = false;
	private bool isNotificationSessionUse = false;
	private bool forceShow;

	private int gamesPlayed
	{
		get
		{
			return PlayerPrefs.GetInt(_gamesPlayedKey, 0);
		}
	}

	/// <summary>
	/// Time of the next gift, on the same seconds scale as TimeUtils.GetTimeStamp; 0 before the
	/// first gift. The setter saves PlayerPrefs at once.
	/// </summary>
	private int giftNextTime
	{
		get
		{
			return PlayerPrefs.GetInt("GiftNextTime", 0);
		}
		set
		{
			PlayerPrefs.SetInt("GiftNextTime", value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Number of gifts taken so far; 0 selects the first-gift branches here and in the tile text.
	/// </summary>
	private int giftCount
	{
		get
		{
			return PlayerPrefs.GetInt("GiftCount", 0);
		}
		set
		{
			PlayerPrefs.SetInt("GiftCount", value);
			PlayerPrefs.Save();
		}
	}

	public int GiftRewardRedirectDelay
	{
		get
		{
			return SettingsManager.Instance.settings.giftRewardRedirectDelay;
		}
	}
			
	private int countGame
	{
		get
		{
			return PlayerController.Instance.gameCount;
		}
	}

	/// <summary>
	/// Every start zeroes the saved games counter, then counts each game change reported by
	/// PlayerController.
	/// </summary>
	void Start()
	{
		ResetParametrs ();
		PlayerController.onCountChange += OnCountChange;
	}

	private void OnCountChange()
	{
		PlayerPrefs.SetInt(_gamesPlayedKey, PlayerPrefs.GetInt(_gamesPlayedKey, 0) + 1);
		PlayerPrefs.Save ();		
	}

	private void ResetParametrs()
	{
		PlayerPrefs.SetInt (_gamesPlayedKey, 0);
		PlayerPrefs.Save ();
	}

	private List<FirstGiftRewardTier> freeGiftTiresList
	{
		get
		{
			return SettingsManager.Instance.settings.firstGiftRewardTierList;
		}
	}

	/// <summary>
	/// First gift: pays the first-game amount and uses the wait of the tier entry at the saved
	/// index, or GiftRewardGap if the list is empty; the index does not move. Later gifts pay tier
	/// entries in order. Once the list is used up, a random amount from GiftRewardTiers is paid
	/// with GiftRewardGap as the wait.
	/// </summary>
	public int GetGift()
	{
		int gift = 0;

		// Saved position in the tier list; once every entry is paid it stays equal to the list
		// count.
		int indexOfFreeTiresList = PlayerPrefs.GetInt("countOfFreeTires", 0);

		if (giftCount == 0) 
		{   // first gift
			gift = GiftRewardFirstGameTiers;
			giftCount++;
			CoinsController.Instance.WinCoins(gift);

			//set nex time gap
			if(freeGiftTiresList.Count > 0)
			{
				giftNextTime = TimeUtils.GetTimeStamp () + freeGiftTiresList[indexOfFreeTiresList].timeGap;
			}
			else
			{
				giftNextTime = TimeUtils.GetTimeStamp () + GiftRewardGap;
			}


			GameAnaliticsParametrProcessor.coinsEarned = gift;

			#region AnaliticsEventTrigger
			freeGiftOpenAnaliticsEventTrigger.eventName = "FreeGift:Open:01";
			freeGiftOpenAnaliticsEventTrigger.TriggerEvent();
			freeGiftButtonEarnedAnaliticsEventTrigger.TriggerEvent();
			#endregion 

			return gift;
		} 
		else
		{  // next gift
			if(indexOfFreeTiresList < freeGiftTiresList.Count)
			{
				giftCount++;

				gift = freeGiftTiresList[indexOfFreeTiresList].giftReward;

				CoinsController.Instance.WinCoins(gift);


				//set nex time gap

				indexOfFreeTiresList++;

				// The wait comes from the entry just moved to: after paying entry 0, the wait is
				// entry 1's timeGap. After the last entry, it falls back to GiftRewardGap.
				if(indexOfFreeTiresList < freeGiftTiresList.Count)
				{
					giftNextTime = TimeUtils.GetTimeStamp () + freeGiftTiresList[indexOfFreeTiresList].timeGap;
				}
				else
				{
					giftNextTime = TimeUtils.GetTimeStamp () + GiftRewardGap;
				}

				PlayerPrefs.SetInt("countOfFreeTires", indexOfFreeTiresList);
				PlayerPrefs.Save ();

				GameAnaliticsParametrProcessor.coinsEarned = gift;

				#region AnaliticsEventTrigger
				// The suffix is the incremented index plus one: paying entry 0 gives index 1 and
				// the name FreeGift:Open:02, since the first gift used 01.
				freeGiftOpenAnaliticsEventTrigger.eventName = string.Format("FreeGift:Open:{0:00}",  (indexOfFreeTiresList +1));
				freeGiftOpenAnaliticsEventTrigger.TriggerEvent();

				freeGiftButtonEarnedAnaliticsEventTrigger.TriggerEvent();

				#endregion

				return gift;
			}
			else
			{
				// Random.Range with int arguments excludes the upper bound, so every array index
				// can be drawn.
				gift = GiftRewardTiers[UnityEngine.Random.Range(0, GiftRewardTiers.Length)];
				
				giftCount++;
				CoinsController.Instance.WinCoins(gift);
				
				//set nex time gap
				giftNextTime = TimeUtils.GetTimeStamp () + GiftRewardGap;

				GameAnaliticsParametrProcessor.coinsEarned = gift;

				#region AnaliticsEventTrigger
				freeGiftButtonEarnedAnaliticsEventTrigger.TriggerEvent();
				#endregion 

				return gift;
			}
		}
	}

	/// <summary>
	/// Splits the wait into hours and minutes, then adds one to any non-zero minute count.
	/// Examples: 3700 s gives 1 h 1 min, shown as 1 h 2 min. 3599 s gives 59 min, which becomes 60
	/// and rolls over to 1 h. 45 s has no whole minute, so the raw 45 seconds are shown.
	/// </summary>
	public string GetLeftTime()
	{
		StringBuilder sb = new StringBuilder();
		int time = giftNextTime - TimeUtils.GetTimeStamp();
		int hours = time / 3600;
		int minutes = (time - hours * 3600) / 60;



		minutes += (minutes > 0) ? 1 : 0;

		if (minutes > 59) 
		{
			hours++;
			minutes = 0;
		}

		if (hours == 0) {
			
			if(minutes == 0)
			{
				sb.AppendFormat("{0}" + Localization. Get("const_sec"), time);
			}
			else
			{
				sb.AppendFormat("{0}" + Localization. Get("const_min"), minutes);
			}
		} 
		else if(minutes == 0)
		{
			sb.AppendFormat("{0}" + Localization. Get("const_hr"), hours);
		}
		else
		{
			sb.AppendFormat("{0}" + Localization. Get("const_hr") + " {1}" + Localization. Get("const_min"), hours, minutes);
		}

		return sb.ToString();
	}

	public int GetLeftTimeInSeconds()
	{
		int time = giftNextTime - TimeUtils.GetTimeStamp();
		return time;
	}

	/// <summary>
	/// Records that this tile type was shown, which switches GetPriority to the Gap thresholds, and
	/// restarts the games counter.
	/// </summary>
	public void OnTileShow()
	{
		if (useTyleType == Enums.TileType.button) {
			freeGiftButtonShowAnaliticsEventTrigger.TriggerEvent ();
			isButtonSessionUse = true;
		} else if (useTyleType == Enums.TileType.notification) {
			isNotificationSessionUse = true;
		}

		ResetParametrs ();
	}
}
