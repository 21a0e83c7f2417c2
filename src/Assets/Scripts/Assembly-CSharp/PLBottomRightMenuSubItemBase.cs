/// <summary>
/// Base for rows inside a menu item; Draw returns the row height in pixels, zero by default.
/// </summary>
public class PLBottomRightMenuSubItemBase
{
	public virtual float Draw(float startLeft, float startTop, bool heightOnly)
	{
		return 0f;
	}

	public virtual void Update()
	{
	}

	public bool Visible = true;

	public int Height;
}
