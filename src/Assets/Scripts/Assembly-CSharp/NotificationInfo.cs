/// <summary>
/// Holds one notification's text and optional player. GetFormattedText lazily builds a cached
/// colour-tag format and, when Player is set, fills it with the player's class colour and name. It
/// then localizes Text and replaces every "[PL]" with that markup.
/// </summary>
public class NotificationInfo
{
	public PLPlayer Player;

	public string Text;

	public int EndTimeMs;

	public bool ShouldDelete;

	public PLCachedFormatString<string, string> CachedRichText;

	public float LastLocalRefreshOrCreationTime;

	public string GetFormattedText(float alpha = 1f)
	{
		if (CachedRichText == null)
		{
			CachedRichText = new PLCachedFormatString<string, string>("<color='#{0}'>[{1}]</color>");
		}
		if (Player != null)
		{
			CachedRichText.SetObjs(PLPlayer.GetClassHexColorFromID(Player.GetClassID(), alpha), Player.GetPlayerName(false));
		}
		string playerText = PLReadableStringManager.Instance.GetFormattedResultFromInputString(CachedRichText.ToString());
		return PLLocalize.Localize(Text, false).Replace("[PL]", playerText);
	}
}
