/// <summary>
/// One plating kind at 0, with MAX equal to one.
/// </summary>
public enum EHullPlatingType
{
	E_HULLPLATING_CCGE,
	MAX
}
