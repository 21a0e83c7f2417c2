/// <summary>
/// The empty-handed item: no animation id, zero weight, a 15-unit AI range and no item layer
/// weight.
/// </summary>
public class PLPawnItem_Hands : PLPawnItem
{
	public PLPawnItem_Hands()
		: base(EPawnItemType.E_HANDS)
	{
		m_AnimID = -1;
		Weight = 0f;
		AIEffectiveRange = 15f;
	}

	public override string GetItemName(bool skipLocalization = false)
	{
		return PLLocalize.Localize("Hands", skipLocalization);
	}

	public override float GetItemLayerTargetWeight()
	{
		return 0f;
	}
}
