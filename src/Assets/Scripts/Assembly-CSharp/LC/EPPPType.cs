/// <summary>
/// P_INT, P_FLOAT and P_COLOR take 1 to 3, leaving P_NONE as the zero default.
/// </summary>
public enum EPPPType
{
	P_NONE,
	P_INT,
	P_FLOAT,
	P_COLOR
}
