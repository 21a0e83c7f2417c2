public partial class PLAIIO
{
	/// <summary>
	/// Gender values are implicit, running from 0 to 3.
	/// </summary>
	public enum EPersonGender
	{
		E_MALE,
		E_FEMALE,
		E_SYLVASSI,
		E_ROBOT
	}
}
