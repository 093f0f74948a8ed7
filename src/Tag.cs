/// <summary>
/// String constants for Unity object tags; each value must equal the tag name exactly, case
/// included.
/// </summary>
public static class Tag
{
    public const string Player = "Player";
}
