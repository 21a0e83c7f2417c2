/// <summary>
/// A single dish kind, E_NORMAL, with value 0.
/// </summary>
public enum ESensorDishType
{
	E_NORMAL		
}
