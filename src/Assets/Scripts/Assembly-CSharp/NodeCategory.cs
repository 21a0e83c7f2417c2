/// <summary>
/// Node states: default, open or closed.
/// </summary>
public enum NodeCategory
{
	NODE_DEF,
	NODE_OPEN,
	NODE_CLOSED
}
