/// <summary>
/// Three chair styles numbered 0 to 2, with E_MAX equal to three.
/// </summary>
public enum ECaptainsChairType
{
	E_COLONIAL_CLASSIC,
	E_COLONIAL_MODERN,
	E_WD_CLASSIC,
	E_MAX
}
