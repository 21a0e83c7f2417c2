/// <summary>
/// A panel type that adds nothing to the base menu item.
/// </summary>
public class PLBottomRightMenuItemTransmission : PLBottomRightMenuItem
{
	public PLBottomRightMenuItemTransmission(string inTitle) : base(inTitle)
	{
	}
}
