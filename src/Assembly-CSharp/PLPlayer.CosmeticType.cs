public partial class PLPlayer
{
	/// <summary>
	/// The four cosmetic kinds, with explicit values zero to three.
	/// </summary>
	public enum CosmeticType
	{
		E_CT_FACE = 0,
		E_CT_FACIALHAIR = 1,
		E_CT_HAIR = 2,
		E_CT_TECH = 3
	}
}
