/// <summary>
/// Delegate type for handlers that take one bool named refresh and return nothing; any matching
/// method can be assigned.
/// </summary>
public delegate void UpdateTileData(bool refresh);
