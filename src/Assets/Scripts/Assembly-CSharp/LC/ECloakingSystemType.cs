/// <summary>
/// Two cloaking kinds at 0 and 1, with E_MAX equal to two.
/// </summary>
public enum ECloakingSystemType
{
	E_NORMAL,
	E_SYVASSI,
	E_MAX
}
