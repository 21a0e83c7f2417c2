public partial class PLUIPawnAppearanceMenu
{
	/// <summary>
	/// Cosmetic categories, numbered 0 to 4 in order.
	/// </summary>
	public enum UnlockCosmeticType
	{
		E_FACE = 0,
		E_FACIAL_HAIR = 1,
		E_HAIR = 2,
		E_ACCESSORY = 3,
		E_UNIFORM = 4
	}
}
