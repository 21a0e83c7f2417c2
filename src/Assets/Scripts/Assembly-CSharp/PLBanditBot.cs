/// <summary>
/// Declares no members, so all of its behaviour is inherited from PLBot.
/// </summary>
public class PLBanditBot : PLBot
{
}
