/// <summary>
/// Pairs a character id with its integer drop chance.
/// </summary>
public class CharacterDrop
{
    public int characterId;

    public int characterChanse;

    public CharacterDrop(int _characterId, int _characterChanse)
    {
        this.characterId = _characterId;
        this.characterChanse = _characterChanse;
    }
}
