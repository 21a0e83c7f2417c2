/// <summary>
/// Single-member enum; NODE_SYSTEM_ENGINEERING takes the implicit value 0.
/// </summary>
public enum NodeDestType
{
	NODE_SYSTEM_ENGINEERING
}
