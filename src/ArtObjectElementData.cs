/// <summary>
/// An art element id with its integer weight for ArtObjectData's weighted pick.
/// </summary>
public class ArtObjectElementData
{
    public int artElement;

    public int artProbability;

    public ArtObjectElementData(int _artElement, int _artProbability)
    {
        this.artElement = _artElement;
        this.artProbability = _artProbability;
    }
}
