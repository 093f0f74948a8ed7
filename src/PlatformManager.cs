/*
 * Picks the type of each next platform by weighted random draws, with weights read from
 * SettingsManager.Instance on every access. After Init, GetNextPlatform first returns DEFAULT.
 * Later calls draw from the group of the previous platform, kept in lastSpawnedPlatform. After a
 * non-jumpable platform the draw always gives a jumpable one, so two non-jumpable platforms never
 * follow each other. GetTypeOfPlatform separately maps builder name strings to platform types.
 */
using System;
using static Enums;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class PlatformManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the instance that woke most recently is the one reached here.
    /// </summary>
    public static PlatformManager Instance;
    public PlatformType lastSpawnedPlatform;

    /// <summary>
    /// Cleared by GetNextPlatform and set by RecycleAll, so a reset runs at most once between
    /// spawns.
    /// </summary>
    private bool platformsRecycled;
    private SettingsManager settingsManager { get { return SettingsManager.Instance; } }
    private bool firstPlatform = true;

    private void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        // Makes the next GetNextPlatform return DEFAULT whatever the previous run left behind.
        firstPlatform = true;
        RecycleAll();
    }

    private PlatformGroup GetPlatformGroup()
    {
        // Switcher or any other unlisted type throws here.
        switch (lastSpawnedPlatform)
        {
            case PlatformType.DEFAULT:
            case PlatformType.TIMED:
            case PlatformType.Attacker:
                return PlatformGroup.JUMPABLE;
            case PlatformType.MORTAL:
            case PlatformType.EMPTY:
                return PlatformGroup.NONJUMPABLE;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private PlatformType GetPlatformType()
    {
        PlatformType returned;
        switch (GetPlatformGroup())
        {
                case PlatformGroup.JUMPABLE:
                // A draw at or below the non-jumpable weight picks that group; with both weights 5
                // the draw runs from 0 towards 10 and about half of the draws pick non-jumpable.
                returned = 
                    (UnityEngine.Random.Range(0, settingsManager.NonJumpableGroupWage + settingsManager.JumpableGroupWage) <=
                     settingsManager.NonJumpableGroupWage) 
                    ? GetNonJumpablePlatformType() 
                    : GetJumpablePlatformType();
                break;
            case PlatformGroup.NONJUMPABLE:
                returned = GetJumpablePlatformType();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return returned;
    }

    private PlatformType GetJumpablePlatformType()
    {
        // TIMED takes draws at or below the timed weight, Attacker the rest.
        if (UnityEngine.Random.Range(0, settingsManager.TimedPlatformWage + settingsManager.AttackerPlatformWage) <=
            settingsManager.TimedPlatformWage)
        {
            return PlatformType.TIMED;
        }

        return PlatformType.Attacker;
    }

    private PlatformType GetNonJumpablePlatformType()
    {
        // The mortal weight is the threshold here, so MORTAL takes draws at or below it and EMPTY
        // the rest.
        if (UnityEngine.Random.Range(0, settingsManager.EmptyPlatformWage + settingsManager.MortalPlatformWage) <=
            settingsManager.MortalPlatformWage)
        {
            return PlatformType.MORTAL;
        }
        return PlatformType.EMPTY;
    }

    public PlatformType GetTimedOfMortalForStartGame()
    {
        // The sum is a float, so the float overload of Random.Range is used and its upper bound is
        // inclusive; with timed 3 and mortal 1 a draw in 0..4 gives MORTAL about a quarter of the
        // time.
        float firstWeight = settingsManager.TimedPlatformWage + settingsManager.MortalPlatformWage;
        if (UnityEngine.Random.Range(0, firstWeight) <=
            settingsManager.MortalPlatformWage)
        {
            return PlatformType.MORTAL;
        }
        return PlatformType.TIMED;
    }

    public PlatformType GetNextPlatform()
    {
        PlatformType returned;
        if (firstPlatform)
        {
            returned = PlatformType.DEFAULT;
        }
        else
        {
            // Each drawn type is returned unchanged; a type outside the five listed throws.
            switch (GetPlatformType())
            {
                case PlatformType.DEFAULT:
                    returned = PlatformType.DEFAULT;
                    break;
                case PlatformType.TIMED:
                    returned = PlatformType.TIMED;
                    break;
                case PlatformType.MORTAL:
                    returned = PlatformType.MORTAL;
                    break;
                case PlatformType.EMPTY:
                    returned = PlatformType.EMPTY;
                    break;
                case PlatformType.Attacker:
                    returned = PlatformType.Attacker;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        // Records the result for the next draw's group check and re-arms RecycleAll.
        lastSpawnedPlatform = returned;
        platformsRecycled = false;
        firstPlatform = false;
        return returned;
    }
    
    private void RecycleAll()
    {
        // Repeated calls with no platform spawned in between do nothing.
        if (platformsRecycled) return;
        platformsRecycled = true;
        // DEFAULT counts as jumpable, so the draw after a reset may pick either group.
        lastSpawnedPlatform = PlatformType.DEFAULT;
    }

    public bool GetTypeOfPlatform(string stringType, out Enums.PlatformType returnedType)
    {
        if (string.IsNullOrEmpty(stringType))
        {
            returnedType = Enums.PlatformType.DEFAULT;
            return false;
        }

        // Matching uses enum member names with case-sensitive equality: "Timed" gives TIMED and
        // true, while "timed" falls through to DEFAULT and false.
        if (stringType == Enums.PlatformTypeBuilder.Attacker.ToString())
        {
            returnedType = Enums.PlatformType.Attacker;
        }
        else if (stringType == Enums.PlatformTypeBuilder.Default.ToString())
        {
            returnedType = Enums.PlatformType.DEFAULT;
        }
        else if (stringType == Enums.PlatformTypeBuilder.Mortal.ToString())
        {
            returnedType = Enums.PlatformType.MORTAL;
        }
        else if (stringType == Enums.PlatformTypeBuilder.Timed.ToString())
        {
            returnedType = Enums.PlatformType.TIMED;
        }
        else if (stringType == Enums.PlatformTypeBuilder.Switch.ToString())
        {
            // The builder name Switch maps to Switcher, a type GetNextPlatform never produces
            // itself.
            returnedType = Enums.PlatformType.Switcher;
        }
        else if (stringType == Enums.PlatformTypeBuilder.Empty.ToString())
        {
            returnedType = Enums.PlatformType.EMPTY;
        }
        else
        {
            returnedType = Enums.PlatformType.DEFAULT;
            return false;
        }
       return true; 
    }
}
