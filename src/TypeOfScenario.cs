/// <summary>
/// Kinds of scenario; values count from zero in this order, so reordering changes any stored
/// numeric value.
/// </summary>
public enum TypeOfScenario
{
    ConfigurateWithWage,
    LevelBuilder,
    MortalScenario
}
