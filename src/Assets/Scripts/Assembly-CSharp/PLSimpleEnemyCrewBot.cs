/// <summary>
/// Inherits all behavior from PLBot and adds no fields or methods.
/// </summary>
public class PLSimpleEnemyCrewBot : PLBot
{
}
