public partial class PLAIIO
{
	/// <summary>
	/// AI class numbers run from 1 to 4; no class uses 0.
	/// </summary>
	public enum EClass
	{
		Pilot = 1,
		Science = 2,
		Weapons = 3,
		Engineer = 4
	}
}
