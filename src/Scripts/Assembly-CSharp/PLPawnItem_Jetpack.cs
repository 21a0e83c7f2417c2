/// <summary>
/// A jetpack pawn item that only passes its item type to the base.
/// </summary>
public class PLPawnItem_Jetpack : PLPawnItem
{
	public PLPawnItem_Jetpack()
		: base(EPawnItemType.E_JETPACK)
	{
	}
}
