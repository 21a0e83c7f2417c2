/*
 * Runs PLMonoBehaviour's Start and does nothing each frame.
 */
using Pathfinding;

public class PLPathing : PLMonoBehaviour
{
	protected override void Start()
	{
		base.Start();
	}

	private void Update()
	{
	}
}
