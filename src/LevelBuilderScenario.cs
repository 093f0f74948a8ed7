/*
 * Plays back a fixed list of platform names read from JSON and starts the list over when the
 * scenario asks for more platforms than it holds. Coins are placed the same way as in the weighted
 * scenario. Each call first passes SetIndex, which allows only consecutive counts. The list is
 * then read at the index before it is incremented, while coin placement uses the incremented
 * 1-based index. ResetScenario restarts both the sequence and the coin slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DebugTools;
using UnityEngine;


public class LevelBuilderScenario : Objects
{
	public readonly TypeOfScenario typeOfScenario = TypeOfScenario.LevelBuilder;

	private List<string> platformsList = new List<string>();
	/// <summary>
	/// A JSON value of -1 keeps this SettingsManager default.
	/// </summary>
	public int wakeUpProbability = SettingsManager.Instance.WakeUpProbability;
	private BetterList<int> listOfCoins = new BetterList<int>();

	public LevelBuilderScenario()
	{
		
	}
	
	public LevelBuilderScenario(Hashtable json)
	{
		if (json.Contains("countOfPlatforms"))
		{
			countOfPlatforms = json.GetInt32("countOfPlatforms");
		}
		
		if (json.Contains("wakeUpProbability") && json.GetInt32("wakeUpProbability") != -1)
		{
			wakeUpProbability = json.GetInt32("wakeUpProbability");
		}
		
		if (json.Contains("coinCount"))
		{
			coinsCount = json.GetInt32("coinCount");
		}

		if (json.Contains("coinWage"))
		{
			coinsProbability = json.GetInt32("coinWage");
		}
		
		if (json.Contains("coinType"))
		{
			var tmpstring = json.GetString("coinType").ToLower();
			if (tmpstring == Enums.CoinsType.typeone.ToString())
			{
				coinsType = Enums.CoinsType.typeone;
			}
			else if (tmpstring == Enums.CoinsType.typetwo.ToString())
			{
				coinsType = Enums.CoinsType.typetwo;
			}
			else
			{
				coinsType = Enums.CoinsType.none;
			}
		}

		if (json.Contains("timeWaitOnPlatformBeforeAttack"))
		{
			timedPlatformDelay = json.GetFloat("timeWaitOnPlatformBeforeAttack");
		}
		
		if (json.Contains("Platforms"))
		{
			// Entries are not checked here; each one must match a PlatformTypeBuilder name, and it
			// is checked only when that platform is requested.
			platformsList = (json["Platforms"] as ArrayList).asList<string>();
		}
	}
	
	public override Hashtable ToJson()
	{
		var result = new Hashtable();
		result["type"] = typeOfScenario.ToString();
		
		result["countOfPlatforms"] = countOfPlatforms;
		result["wakeUpProbability"] = wakeUpProbability;
		
		result["Platforms"] = platformsList;
		
		result["coinCount"] = coinsCount;
		result["coinWage"] = coinsProbability;
		result["coinType"] = coinsType.ToString();

		result["timeWaitOnPlatformBeforeAttack"] = timedPlatformDelay;
		
		return result;
	}
	
	public override ScenarioComponent GetNextPlatform(int _countOfPlatform, ScenarioId scenarioId)
	{
		if (scenarioId != null)
		{
			this.timedPlatformDelay = scenarioId.timeDelayBeforeOpen;
		}

		if (SetIndex(_countOfPlatform))
		{
			// GetCorrectType receives the old index, so the first platform reads platformsList[0],
			// while GetCoinsType sees the value after the increment.
			var tmpPlatformType = GetCorrectType(index++);
			return new ScenarioComponent(tmpPlatformType, GetCoinsType(tmpPlatformType), wakeUpProbability, timedPlatformDelay);
		}
		else
		{
			throw new Exception("_countOfPlatform is incorrect");
		}
	}
	
	public override Enums.PlatformType GetNextPltform(int _countOfPlatform)
	{
		if (SetIndex(_countOfPlatform))
		{
			return GetCorrectType(index++);
		}
		else
		{
			throw new Exception("_countOfPlatform is incorrect");
		}
	}

	/// <summary>
	/// Wraps past the end by subtracting the list length until the index fits: with 3 entries,
	/// index 7 becomes 4 and then 1. An empty list is logged and then throws.
	/// </summary>
	private Enums.PlatformType GetCorrectType(int _index)
	{
		if (platformsList.Count > 0)
		{
			if (_index >= platformsList.Count)
			{
				_index -= platformsList.Count;
				return GetCorrectType(_index); 
			}
			else
			{
				return GetTypeFromString(platformsList[_index]);
			}
		}
		else
		{
			DebugTools.DebugTools.DebugException(new Exception("platformsList is null. Error: 15"));
			throw new Exception("platformsList is null");
		}
	}

	/// <summary>
	/// Exact, case-sensitive comparison with PlatformTypeBuilder names; Switch maps to Switcher,
	/// and empty or unknown names throw.
	/// </summary>
	private Enums.PlatformType GetTypeFromString(string stringType)
	{
		if (string.IsNullOrEmpty(stringType))
		{
			DebugTools.DebugTools.DebugException(new Exception("stringType is null. Error: 15"));
			throw new Exception("stringType is null. Error: 15");
		}
		
		if (stringType == Enums.PlatformTypeBuilder.Attacker.ToString())
		{
			return Enums.PlatformType.Attacker;
		}
		else if (stringType == Enums.PlatformTypeBuilder.Default.ToString())
		{
			return Enums.PlatformType.DEFAULT;
		}
		else if (stringType == Enums.PlatformTypeBuilder.Mortal.ToString())
		{
			return Enums.PlatformType.MORTAL;
		}
		else if (stringType == Enums.PlatformTypeBuilder.Timed.ToString())
		{
			return Enums.PlatformType.TIMED;
		}
		else if (stringType == Enums.PlatformTypeBuilder.Switch.ToString())
		{
			return Enums.PlatformType.Switcher;
		}
		else if (stringType == Enums.PlatformTypeBuilder.Empty.ToString())
		{
			return Enums.PlatformType.EMPTY;
		}
		else
		{
			throw new Exception("stringType is incorrect");
		}
	}
        
	public override bool IsScenarioEnd()
	{
		// Clearing here drops coin slots that are still unused at the end of the run.
		if (index >= countOfPlatforms)
		{
			listOfCoins.Clear();
			return true;
		}
			
		return false;
	}

	public override void ResetScenario()
	{
		firstCounter = -1;
		index = 0;
		listOfCoins.Clear();
	}
	
	//return true if need changed;
	private bool SetIndex(int countOfPlatform)
	{
		// The first count is accepted as it is; later counts are accepted only when exactly one
		// above the previous one, otherwise the callers throw.
		if (firstCounter == -1)
		{
			firstCounter = countOfPlatform;
			return true;
		}
		else if (countOfPlatform - firstCounter == 1)
		{
			firstCounter = countOfPlatform;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Switcher, MORTAL and EMPTY cannot carry a coin, so their slot moves to the next free
	/// position after the current index.
	/// </summary>
	private Enums.CoinsType GetCoinsType(Enums.PlatformType _platformType)
	{
		GenerateIndexForCoins();
		
		if (coinsCount > 0 && listOfCoins.size > 0)
		{
			if (UnityEngine.Random.Range(0, 100) < coinsProbability && listOfCoins.Contains(index))
			{
				if (_platformType == Enums.PlatformType.DEFAULT ||
				    _platformType == Enums.PlatformType.Attacker ||
				    _platformType == Enums.PlatformType.TIMED)
				{
					listOfCoins.Remove(index);
					return coinsType;
				}
				else
				{
					var tmp = index;
					
					listOfCoins.Remove(index);
					while (tmp <= countOfPlatforms)
					{
						if (!listOfCoins.Contains(tmp + 1))
						{
							listOfCoins.Add(tmp + 1);
							break;
						}
						else
						{
							tmp += 1;
							
						}
					}
					
					return Enums.CoinsType.none;
				}
			}
			else
			{
				return Enums.CoinsType.none;
			}
		}
		else
		{
			return Enums.CoinsType.none;	
		}
		
	}

	private void GenerateIndexForCoins()
	{
		// Builds the coin slots once, on the first platform of a run.
		if (index == 1)
		{
			listOfCoins.Clear();
			if (countOfPlatforms > 0 && coinsCount > 0)
			{
				if (coinsCount >= countOfPlatforms)
				{
					for (int i = 1; i <= countOfPlatforms; i++)
					{
						listOfCoins.Add(i);
					}
				}
				else
				{
					for (int i = 1; i <= coinsCount; i++)
					{
						var isSetted = true;
						while (isSetted)
						{
							// Unity's integer Range excludes its max, so positions run from 1 to
							// countOfPlatforms - 1; the retry loop ends because coinsCount is
							// below countOfPlatforms, which leaves enough free positions.
							var tmp = UnityEngine.Random.Range(1, countOfPlatforms);
                            
							if (!listOfCoins.Contains(tmp))
							{
								listOfCoins.Add(tmp);
								isSetted = false;
							}
						}
					}
				}
			}
		}
	}
}
