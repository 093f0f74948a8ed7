/*
 * Produces a run of platform types drawn by configurable wages, with coin placement, for one
 * scenario. Each call to GetNextPlatform or GetNextPltform first passes SetIndex, which accepts
 * only a first count or the previous count plus one, and then advances index and picks a type. The
 * type is DEFAULT while firstPlatform is set, the platformInTheEnd type on the last step, and
 * otherwise a weighted draw whose group depends on lastSpawnedPlatform. GetCoinsType builds the
 * coin slot list when index is 1 and uses it up as platforms are produced. ResetScenario restores
 * the counters so the same object can run again.
 */
using System;
using System.Collections;
using DebugTools;


public class ConfigurateWithWageObjectScenario : Objects
{
	public readonly TypeOfScenario typeOfScenario;
	
	/// <summary>
	/// Read by GetPlatformGroup to choose the next group; only the weighted path in
	/// GetCorrentPLatform updates it, so an end-of-scenario platform leaves it unchanged.
	/// </summary>
	private Enums.PlatformType lastSpawnedPlatform;

	/// <summary>
	/// firstPlatformDefault is the configured value; firstPlatform is the working copy, cleared
	/// after the first pick and restored by ResetScenario.
	/// </summary>
	private bool firstPlatformDefault;
	private bool firstPlatform;

	/// <summary>
	/// Defaults are read from SettingsManager when the object is created; the JSON constructor
	/// overwrites each one only if its key is present.
	/// </summary>
	private float emptyPlatformWage = SettingsManager.Instance.EmptyPlatformWage;
	private float mortalPlatforWage = SettingsManager.Instance.MortalPlatformWage;
	private float timedPlatforWage = SettingsManager.Instance.TimedPlatformWage;
	private float attackerPlatforWage = SettingsManager.Instance.AttackerPlatformWage;

	private float nonJumpableGroupWage = SettingsManager.Instance.NonJumpableGroupWage;
	private float jumpableGroupWage = SettingsManager.Instance.JumpableGroupWage;

	private string platformInTheEnd = string.Empty;
	public int wakeUpProbability = SettingsManager.Instance.WakeUpProbability;
	/// <summary>
	/// 1-based platform positions that should carry a coin; GenerateIndexForCoins fills it and
	/// GetCoinsType uses it up.
	/// </summary>
	private BetterList<int> listOfCoins = new BetterList<int>();
	
	public ConfigurateWithWageObjectScenario()
	{
		
	}
	
	public ConfigurateWithWageObjectScenario(Hashtable json)
	{
		if (json.Contains("countOfPlatforms"))
		{
			countOfPlatforms = json.GetInt32("countOfPlatforms");
		}

		if (json.Contains("emptyPlatWage"))
		{
			emptyPlatformWage = json.GetFloat("emptyPlatWage");
		}
		
		if (json.Contains("mortalPlatWage"))
		{
			mortalPlatforWage = json.GetFloat("mortalPlatWage");
		}

		if (json.Contains("firstPlatDefault"))
		{
			firstPlatformDefault = json.GetBoolean("firstPlatDefault");
			// Only here is the working flag set, so without this key both stay false and the first
			// platform comes from the weighted draw.
			firstPlatform = firstPlatformDefault;
		}

		if (json.Contains("nonJumpGroupWage"))
		{
			nonJumpableGroupWage = json.GetFloat("nonJumpGroupWage");
		}

		if (json.Contains("jumpGroupWage"))
		{
			jumpableGroupWage = json.GetFloat("jumpGroupWage");
		}

		if (json.Contains("timedPlatWage"))
		{
			timedPlatforWage = json.GetFloat("timedPlatWage");
		}
		
		if (json.Contains("attackerPlatWage"))
		{
			attackerPlatforWage = json.GetFloat("attackerPlatWage");
		}
		
		if (json.Contains("wakeUpProbability"))
		{
			wakeUpProbability = json.GetInt32("wakeUpProbability");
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
			// The value is lowercased and compared to the enum names; any name that does not match
			// turns coins off.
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
	
	/// <summary>
	/// Writes the same keys the constructor reads, plus a type entry, so the result can be fed back
	/// into it.
	/// </summary>
	public override Hashtable ToJson()
	{
		var result = new Hashtable();
		result["type"] = typeOfScenario.ToString();

		result["countOfPlatforms"] = countOfPlatforms;
		result["emptyPlatWage"] = emptyPlatformWage;
		result["mortalPlatWage"] = mortalPlatforWage;
		result["firstPlatDefault"] = firstPlatformDefault;

		result["nonJumpGroupWage"] = nonJumpableGroupWage;
		result["jumpGroupWage"] = jumpableGroupWage;
		result["timedPlatWage"] = timedPlatforWage;
		result["attackerPlatWage"] = attackerPlatforWage;
		result["wakeUpProbability"] = wakeUpProbability;
		result["platformInTheEnd"] = platformInTheEnd;

		result["coinCount"] = coinsCount;
		result["coinWage"] = coinsProbability;
		result["coinType"] = coinsType.ToString();

		result["timeWaitOnPlatformBeforeAttack"] = timedPlatformDelay;
		
		return result;
	}
	
	public override ScenarioComponent GetNextPlatform(int _countOfPlatform, ScenarioId scenarioId)
	{
		// A supplied ScenarioId overrides the delay for this platform and for later ones.
		if (scenarioId != null)
		{
			this.timedPlatformDelay = scenarioId.timeDelayBeforeOpen;
		}

		if (SetIndex(_countOfPlatform))
		{
			// index++ passes the old value, but the field has already been incremented when
			// GetCorrentPLatform runs, so IsScenarioPreEnd and GetCoinsType both see this
			// platform's 1-based position.
			var tmpPlatformType = GetCorrentPLatform(index++);
			return new ScenarioComponent(tmpPlatformType, GetCoinsType(tmpPlatformType), wakeUpProbability, timedPlatformDelay);
		}
		else
		{
			throw new Exception("_countOfPlatform is incorrect");
		}
	}

	/// <summary>
	/// Shares SetIndex and index with GetNextPlatform, so calls to either one advance the same
	/// sequence.
	/// </summary>
	public override Enums.PlatformType GetNextPltform(int _countOfPlatform)
	{
		if (SetIndex(_countOfPlatform))
		{
			return GetCorrentPLatform(index++);
		}
		else
		{
			throw new Exception("_countOfPlatform is incorrect");
		}
	}

	private Enums.PlatformType GetCorrentPLatform(int index)
	{
		Enums.PlatformType tmpPlatformType;
		// On the final platform, when index equals countOfPlatforms, a platformInTheEnd name that
		// PlatformManager can parse replaces the draw; this path leaves firstPlatform and
		// lastSpawnedPlatform as they were.
		if (IsScenarioPreEnd() && 
		    !string.IsNullOrEmpty(platformInTheEnd) &&
		    PlatformManager.Instance.GetTypeOfPlatform(platformInTheEnd, out tmpPlatformType))
		{
			return tmpPlatformType;
		}

		Enums.PlatformType getedType;
		// The flag is cleared below, so the forced DEFAULT affects only one call.
		if (firstPlatform)
		{
			getedType = Enums.PlatformType.DEFAULT;
		}
		else
		{
			switch (GetPlatformType())
			{
				case Enums.PlatformType.DEFAULT:
					getedType = Enums.PlatformType.DEFAULT;
					break;
				case Enums.PlatformType.TIMED:
					getedType = Enums.PlatformType.TIMED;
					break;
				case Enums.PlatformType.MORTAL:
					getedType = Enums.PlatformType.MORTAL;
					break;
				case Enums.PlatformType.EMPTY:
					getedType = Enums.PlatformType.EMPTY;
					break;
				case Enums.PlatformType.Attacker:
					getedType = Enums.PlatformType.Attacker;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		firstPlatform = false;
		// Recorded so that GetPlatformGroup can keep two non-jumpable platforms from following
		// each other.
		lastSpawnedPlatform = getedType;
		
		return getedType;
	}
    
	/// <summary>
	/// After a jumpable platform a group is drawn by wage: nonJumpableGroupWage 3 and
	/// jumpableGroupWage 1 give Range(0, 4) &lt;= 3, so about three draws in four yield MORTAL or
	/// EMPTY. After a non-jumpable platform, the next one is always TIMED or Attacker.
	/// </summary>
	private Enums.PlatformType GetPlatformType()
	{
		switch (GetPlatformGroup())
		{
			case Enums.PlatformGroup.JUMPABLE:
				return UnityEngine.Random.Range(0.0f, nonJumpableGroupWage + jumpableGroupWage) <= nonJumpableGroupWage ? GetNonJumpablePlatformType() : GetJumpablePlatformType();
			case Enums.PlatformGroup.NONJUMPABLE:
				return GetJumpablePlatformType();
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// None and DEFAULT count as jumpable, so the first draw may use either group; any type not
	/// listed throws.
	/// </summary>
	private Enums.PlatformGroup GetPlatformGroup()
	{
		switch (lastSpawnedPlatform)
		{
			case Enums.PlatformType.None:
			case Enums.PlatformType.DEFAULT:
			case Enums.PlatformType.TIMED:
			case Enums.PlatformType.Attacker:
				return Enums.PlatformGroup.JUMPABLE;
			case Enums.PlatformType.MORTAL:
			case Enums.PlatformType.EMPTY:
			case Enums.PlatformType.Switcher:
				return Enums.PlatformGroup.NONJUMPABLE;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}
    
	public override void ResetScenario()
	{
		firstCounter = -1;
		index = 0;
		firstPlatform = firstPlatformDefault;
		listOfCoins.Clear();
	}
    
	/// <summary>
	/// True only on the call that produces the last platform, because index has already been
	/// incremented by then.
	/// </summary>
	public bool IsScenarioPreEnd()
	{
		return index == countOfPlatforms;
	}
        
	/// <summary>
	/// Clearing here drops coin slots that are still unused once the run is over.
	/// </summary>
	public override bool IsScenarioEnd()
	{
		if (index >= countOfPlatforms)
		{
			listOfCoins.Clear();
			return true;
		}
			
		return false;
	}
    
	private Enums.PlatformType GetJumpablePlatformType()
	{
		// With wages 2 and 2, Range(0, 4) <= 2 gives TIMED about half the time; a roll exactly on
		// the boundary goes to TIMED.
		return UnityEngine.Random.Range(0.0f, timedPlatforWage + attackerPlatforWage) <= timedPlatforWage
			? Enums.PlatformType.TIMED
			: Enums.PlatformType.Attacker;
	}

	private Enums.PlatformType GetNonJumpablePlatformType()
	{
		var platformType = Enums.PlatformType.DEFAULT;
		// With emptyPlatformWage 1 and mortalPlatforWage 3, rolls from 0 to 3 out of 0 to 4 give
		// MORTAL; the DEFAULT initializer is always replaced.
		var fullWage = emptyPlatformWage + mortalPlatforWage;

		var randomValue = UnityEngine.Random.Range(0.0f, fullWage);
		if (randomValue <= mortalPlatforWage)
		{
			platformType = Enums.PlatformType.MORTAL;
		}
		else
		{
			platformType = Enums.PlatformType.EMPTY;
		}

		return platformType;
	}
    
	//return true if need changed;
	private bool SetIndex(int countOfPlatform)
	{
		// Accepts any first count, then only a count exactly one above the last accepted one; a
		// repeat or a gap returns false and the callers throw. Example: 10, 11, 12 pass, while 10,
		// 12 fails at 12.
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
	/// Runs after index has been advanced. A coin is given only when Range(0, 100), which yields 0
	/// to 99, falls below coinsProbability and this position is listed; with coinsProbability 100,
	/// every listed slot passes the roll.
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
					// Removing the used slot keeps it from matching again.
					listOfCoins.Remove(index);
					return coinsType;
				}
				else
				{
					// A platform that cannot carry a coin pushes its slot to the first free
					// position after it: with slots {3, 4} at index 3, slot 3 is removed, 4 is
					// already taken, so 5 is added.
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
				// A failed roll leaves the slot listed, but index only moves forward, so that slot
				// is not matched again in this run.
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
		// Runs once per run, on the first platform.
		if (index == 1)
		{
			listOfCoins.Clear();
			if (countOfPlatforms > 0 && coinsCount > 0)
			{
				// With enough coins for every platform, every position from 1 to countOfPlatforms
				// is listed.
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
							// countOfPlatforms; the retry loop always ends because coinsCount is
							// below countOfPlatforms.
							var tmp = UnityEngine.Random.Range(1, countOfPlatforms + 1);
                            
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
