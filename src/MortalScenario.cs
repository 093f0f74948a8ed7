/*
 * Yields MORTAL for each platform of the scenario and can replace the last one with the platform
 * named by platformInTheEnd. Coins are attached the same way as in the other scenarios. index is
 * advanced before the type is chosen, so IsScenarioPreEnd matches on the final call.
 * IsScenarioPreEnd also empties listOfCoins and runs before GetCoinsType, so the last platform
 * finds no slots unless countOfPlatforms is 1. MORTAL platforms never take a coin themselves;
 * GetCoinsType pushes their slot forward.
 */
using System;
using System.Collections;
using DebugTools;
using UnityEngine;


public class MortalScenario : Objects
{
	private int wakeUpProbability;
	
	public readonly TypeOfScenario typeOfScenario = TypeOfScenario.MortalScenario;
	
	private string platformInTheEnd = string.Empty;
	private BetterList<int> listOfCoins = new BetterList<int>();
	
	public MortalScenario()
	{
		
	}
	
	public MortalScenario(Hashtable json)
	{
		if (json.Contains("countOfPlatforms"))
		{
			countOfPlatforms = json.GetInt32("countOfPlatforms");
		}
		
		if (json.Contains("platformInTheEnd"))
		{
			platformInTheEnd = json.GetString("platformInTheEnd");
		}

		if (json.Contains("coinCount"))
		{
			coinsCount = json.GetInt32("coinCount");
		}

		if (json.Contains("coinWage"))
		{
			coinsProbability = json.GetInt32("coinWage");
		}

		if (json.Contains("timeWaitOnPlatformBeforeAttack"))
		{
			timedPlatformDelay = json.GetFloat("timeWaitOnPlatformBeforeAttack");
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
	}
	
	public override Hashtable ToJson()
	{
		var result = new Hashtable();
		result["type"] = typeOfScenario.ToString();
		
		result["countOfPlatforms"] = countOfPlatforms;
		result["platformInTheEnd"] = platformInTheEnd;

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
			// Incremented first, so IsScenarioPreEnd and GetCoinsType compare this platform's
			// 1-based position.
			index++;

			Enums.PlatformType tmpPlatformType;
			// All three conditions must hold; a name that PlatformManager cannot parse falls back
			// to MORTAL.
			if (IsScenarioPreEnd() && 
			    !string.IsNullOrEmpty(platformInTheEnd) &&
			    PlatformManager.Instance.GetTypeOfPlatform(platformInTheEnd, out tmpPlatformType))
			{
				return new ScenarioComponent(tmpPlatformType, GetCoinsType(tmpPlatformType), wakeUpProbability, timedPlatformDelay);
			}
			else
			{
				var platformType = Enums.PlatformType.MORTAL;
				return new ScenarioComponent(platformType, GetCoinsType(platformType), wakeUpProbability, timedPlatformDelay);
			}
		}
		else
		{
			throw new Exception("_countOfPlatform is incorrect");
		}
	}

	/// <summary>
	/// Makes the same choice as GetNextPlatform, without coins or a delay override.
	/// </summary>
	public override Enums.PlatformType GetNextPltform(int _countOfPlatform)
	{
		if (SetIndex(_countOfPlatform))
		{
			index++;

			Enums.PlatformType tmpPlatformType;
			if (IsScenarioPreEnd() && 
			    !string.IsNullOrEmpty(platformInTheEnd) &&
			    PlatformManager.Instance.GetTypeOfPlatform(platformInTheEnd, out tmpPlatformType))
			{
				return tmpPlatformType;
			}
			else
			{
				return Enums.PlatformType.MORTAL;
			}
		}
		else
		{
			throw new Exception("_countOfPlatform is incorrect");
		}
	}
        
	public bool IsScenarioPreEnd()
	{
		// When true, this also empties listOfCoins, which both platform methods do before choosing
		// coins.
		if (index == countOfPlatforms)
		{
			listOfCoins.Clear();
			return true;
		}
		
		return false;
	}
    
	public override bool IsScenarioEnd()
	{
		return index >= countOfPlatforms;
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
		// Accepts the first count as it is, and later counts only when exactly one above the
		// previous one.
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
	/// MORTAL is not one of the coin-carrying types, so its listed slots are shifted forward rather
	/// than used.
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
							// Unity's integer Range excludes its max, so positions span 1 to
							// countOfPlatforms - 1.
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
