/// <summary>
/// Containment parameter categories; E_MAX counts them and sizes PLContainmentSystem's per-category
/// error-time array.
/// </summary>
public enum ContainmentSystemParameterCategory
{
	E_NONE,
	LIFE_SUPPORT,
	SECURITY,
	BIO_RESEARCH,
	MAT_RESEARCH,
	POWER,
	WATER,
	COMPUTER,
	COOLANT,
	E_MAX
}
