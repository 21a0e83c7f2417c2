/// <summary>
/// Two localization string kinds, in-game text and dialogue, valued 0 and 1.
/// </summary>
public enum LocalizationStringType
{
	E_INGAME,
	E_DIALOGUE
}
