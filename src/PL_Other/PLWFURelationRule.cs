/// <summary>
/// A pattern edge between two rule variables; DeepCompare matches both sides in order, so swapping
/// Left and Right gives a different edge.
/// </summary>
public class PLWFURelationRule
{
	public WFUVariable Left;
	public WFUVariable Right;
	public PLWFURelationRule(WFUVariable l, WFUVariable r)
	{
		this.Left = l;
		this.Right = r;
	}
	public bool DeepCompare(PLWFURelationRule relation)
	{
		return this.Left == relation.Left && this.Right == relation.Right;
	}
}
