/// <summary>
/// Holds one text string for a startup screen step, set when constructed.
/// </summary>
internal class PLStartupScreenStep
{
	public string Text;

	public PLStartupScreenStep(string inText)
	{
		Text = inText;
	}
}
