/// <summary>
/// Three override sources numbered 0 to 2, with E_ALERT_LEVEL as the zero default.
/// </summary>
public enum EPriorityOverrideType
{
	E_ALERT_LEVEL,
	E_CAPTAINS_ORDER,
	E_CUSTOM
}
