public class PLPuzzleNode
{
	public int X;

	public int Y;

	public int R;

	public int Q;

	public bool IsFirewall;

	public bool IsOpen;

	public bool IsFree;

	public PLPuzzleNode(int inX, int inY, int inR, int inQ)
	{
		X = inX;
		Y = inY;
		R = inR;
		Q = inQ;
	}

	public void SetAsFirewall()
	{
		IsFirewall = true;
	}

	public void SetAsOpen()
	{
		IsOpen = true;
	}

	public void SetAsFree()
	{
		IsFree = true;
	}
}
