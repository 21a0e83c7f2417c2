/// <summary>
/// Line tags numbered 0 to 2, with LT_NONE as the zero default.
/// </summary>
public enum ELineTag
{
	LT_NONE,
	LT_SUCCESS,
	LT_FAILURE
}
