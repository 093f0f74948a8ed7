/// <summary>
/// Groups the game's enumerations under one class, so each is referenced as Enums.Name; the
/// controllers here use TileType and TileColorShem to describe their tiles.
/// </summary>
public class Enums
{
    public enum CharactersLandingParticle
    {
        NONE,
        Nyan,
        Eskimo,
        Merlin,
        Boy,
        Clown,
        Diver,
        Dryad
    }

    public enum CoinsType
    {
        none,
        typeone,
        typetwo,
    }

    public enum DeathType
    {
        /// <summary>
        /// NONE is pinned to 0, which makes it the default value of an unset DeathType field; FALL
        /// and EATEN follow as 1 and 2.
        /// </summary>
        NONE = 0,
        FALL,
        EATEN
    }

    public enum HintObject
    {
        tap,
        doubleTap,
        swipeLeft,
        swipeRight,
        swipeDown,
        swipeUp
    }

    public enum HintType
    {
        switcher,
        topAttacker,
        doubleTap
    }

    public enum PlatformDirection
    {
        Left,
        Right,
    }

    public enum PlatformGroup
    {
        JUMPABLE,
        NONJUMPABLE
    }

    public enum PlatformType
    {
        None,
        DEFAULT,
        MORTAL,
        EMPTY,
        TIMED,
        Switcher,
        Attacker,
    }

    public enum PlatformTypeBuilder
    {
        Default,
        Timed,
        Mortal,
        Switch,
        Attacker,
        Empty
    }

    public enum SaveMeType
    {
        none,
        currency,
        ad
    }

    public enum TileColorShem
    {
        White,
        Black,
        Green,
        Pink,
        Blue,
        LightBlue,
        Orange,
        None
    }

    public enum TileType
    {
        /// <summary>
        /// none is the default of a TileType field; WinCharacterController relies on it to detect
        /// that no tile kind has been chosen yet.
        /// </summary>
        none,
        button,
        notification
    }
    
    public enum VideoAds
    {
        None,
        UnityAd,
        Vungle
    }
}
