/// <summary>
/// Declares an empty class that has no members.
/// </summary>
public class PLFirewallPuzzle
{
}
