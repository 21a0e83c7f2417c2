/// <summary>
/// Three campaign modes numbered 0 to 2, with LOST_COLONY as the zero default.
/// </summary>
public enum ECampaignMode
{
	LOST_COLONY,
	PT,
	ABYSS
}
