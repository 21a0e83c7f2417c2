public partial class PLPawnBase
{
	/// <summary>
	/// Race IDs; android is 2, and no race uses 1 here.
	/// </summary>
	public enum ERaceID
	{
		E_RID_HUMAN = 0,
		E_RID_ANDROID = 2
	}
}
