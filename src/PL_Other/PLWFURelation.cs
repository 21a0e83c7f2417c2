/// <summary>
/// An edge between two node IDs; DeepCompare needs both ends to match in order, so {1,2} differs
/// from {2,1}.
/// </summary>
public class PLWFURelation
{
	public int Left;
	public int Right;
	public PLWFURelation(int l, int r)
	{
		this.Left = l;
		this.Right = r;
	}
	public bool DeepCompare(PLWFURelation relation)
	{
		return this.Left == relation.Left && this.Right == relation.Right;
	}
}
