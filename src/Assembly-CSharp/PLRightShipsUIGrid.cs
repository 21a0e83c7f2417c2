/// <summary>
/// Adds nothing to UIGrid and behaves exactly like its base.
/// </summary>
public class PLRightShipsUIGrid : UIGrid
{
}
