/*
 * Holds what a tile displays: text, icon, tile type, color schemes with their durations, an
 * optional corner label with icon and value, and a timed flag. It also holds the ITileComponent
 * that owns the data. Values are set through the constructors or replaced by UpdateTileData, and
 * readers get them through read-only properties. The tile manager matches tiles to data with ==,
 * which compares TileData instances by reference. An owner that updates its existing instance
 * therefore stays matched to the same tile.
 */
using UnityEngine;

public class TileData
{
    #region PRIVATE_VARIABLE

    private ITileComponent iTileComponent;
    /// <summary>
    /// Stays button when the one-argument constructor is used.
    /// </summary>
    private Enums.TileType tileType = Enums.TileType.button;
    private Enums.TileColorShem tileColorSheme;

    private string text = string.Empty;
    /// <summary>
    /// -1 is the value used whenever no label value is given.
    /// </summary>
    private int valueLabel = -1;

    private string iconLabelSprite = string.Empty;
    private string iconName = string.Empty;
    
    #endregion

    public string name;
    /// <summary>
    /// Use for rotation effect when you rotate back card. Set Enums.TileColorShem.None for ignore this feature.
    /// </summary>
    public Enums.TileColorShem alternativeTileColorSheme = Enums.TileColorShem.None;

    public float mainColorSchemeDuration = 0.1f;

    public float alternativeColorSchemeDuration = 0.1f;

    #region TileData_Constructor

    /// <summary>
    /// Only links the owner. Text and icon stay empty, and the color scheme keeps the enum's
    /// default value.
    /// </summary>
    public TileData(ITileComponent _iTileComponent)
    {
        iTileComponent = _iTileComponent;
    }

    public TileData(ITileComponent _ITileComponent, string _text, string _iconName, 
        Enums.TileType _tileType = Enums.TileType.button, Enums.TileColorShem _tileColorShem = Enums.TileColorShem.White, bool _isTimedTile = false)
    {
        iTileComponent = _ITileComponent;
        text = _text;
        iconName = _iconName;
        tileType = _tileType;
        tileColorSheme = _tileColorShem;
        isTimedTile = _isTimedTile;
    }

    /// <summary>
    /// Same as the previous constructor, plus the corner label: _labelIconName becomes the label
    /// sprite and _labelValue its number.
    /// </summary>
    public TileData(ITileComponent _ITileComponent, string _text, string _iconName, string _labelIconName, int _labelValue = -1,
        Enums.TileType _tileType = Enums.TileType.button, Enums.TileColorShem _tileColorShem = Enums.TileColorShem.White, bool _isTimedTile = false)
    {        
        iTileComponent = _ITileComponent;
        text = _text;
        iconName = _iconName;
        tileType = _tileType;
        tileColorSheme = _tileColorShem;
        isTimedTile = _isTimedTile;
        //Used for bet which have numerical label in bottom right corner
        valueLabel = _labelValue;
        iconLabelSprite = _labelIconName;
    }

    #endregion

    #region TileData_FUNCTION

    public ITileComponent GetITileComponent
    {
        get{return iTileComponent;}
    }

    public Enums.TileType TileType
    {
        get{return tileType;}
    }

    public string Text
    {
        get{return text;}
    }

    public int ValueLabel
    {
        get{return valueLabel;}
    }

    public string IconLabelSprite
    {
        get { return iconLabelSprite; }
    }
        
    public string IconName
    {
        get{return iconName;}
    }

    /// <summary>
    /// Set only by the constructors and UpdateTileData; false unless a caller passes true.
    /// </summary>
    public bool isTimedTile { get; private set; }

    public Enums.TileColorShem TileColorSheme
    {
        get{return tileColorSheme;}
    }
        
    /// <summary>
    /// Update tile data
    /// </summary>
    public void UpdateTileData(string _text, string _iconName, 
        Enums.TileType _tileType, Enums.TileColorShem _tileColorShem, bool _isTimedTile = false)
    {
        // Forwards to the full overload with no alternative scheme and 0.1 for both durations, the
        // same values as the field defaults.
        this.UpdateTileData(_text, _iconName, _tileType, _tileColorShem, Enums.TileColorShem.None, 0.1f, 0.1f, _isTimedTile);
    }

    /// <summary>
    /// Replaces every display value except iconLabelSprite. valueLabel is reset to -1, so a label
    /// value set earlier is cleared while its sprite name stays.
    /// </summary>
    public void UpdateTileData(string _text, string _iconName,
        Enums.TileType _tileType = Enums.TileType.button, Enums.TileColorShem _tileColorShem = Enums.TileColorShem.White,
        Enums.TileColorShem _alternativeTileColorShem = Enums.TileColorShem.None, float mainColorSchemeDuration = 0.1f, float alternativeColorSchemeDuration = 0.1f, bool _isTimedTile = false)
    {
        text = _text;
        iconName = _iconName;
        tileType = _tileType;
        tileColorSheme = _tileColorShem;
        alternativeTileColorSheme = _alternativeTileColorShem;
        this.mainColorSchemeDuration = mainColorSchemeDuration;
        this.alternativeColorSchemeDuration = alternativeColorSchemeDuration;
        isTimedTile = _isTimedTile;
        valueLabel = -1;
    }

    /// <summary>
    /// Create tile data with bottom right corner rectangle label.
    /// </summary>
    public void UpdateTileData(string _text, string _iconName, string _labelIconName, int _labelValue = -1,
        Enums.TileType _tileType = Enums.TileType.button, Enums.TileColorShem _tileColorShem = Enums.TileColorShem.White, bool _isTimedTile = false)
    {
        // Leaves the alternative scheme and both durations as they were; only the main fields and
        // the label are overwritten.
        text = _text;
        iconName = _iconName;
        tileType = _tileType;
        tileColorSheme = _tileColorShem;
        isTimedTile = _isTimedTile;
        valueLabel = _labelValue;
        iconLabelSprite = _labelIconName;
    }

    #endregion
}
