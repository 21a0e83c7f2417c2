/// <summary>
/// Two generator kinds at 0 and 1, with E_MAX equal to two.
/// </summary>
public enum EO2GeneratorType
{
	E_O2_NORMAL,					//default
	E_O2_LARGE,
	E_MAX
}
