/// <summary>
/// What a menu tile source supplies: data, priority, text, and show and click handlers.
/// </summary>
public interface ITileComponent
{
    event UpdateTileData TileDataRefresh;

    TileData GetCurrentTileData();

    int GetPriority();

    string GetTileText();

    void OnTileShow();

    void OnClickEvent();
}
