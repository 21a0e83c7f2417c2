/// <summary>
/// A laser pistol gun item whose display name is never localized.
/// </summary>
public class PLPawnItem_LaserPistol : PLPawnItem_Gun
{
	public PLPawnItem_LaserPistol()
		: base(EPawnItemType.E_LASERPISTOL)
	{
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return "Laser Pistol";
	}
}
