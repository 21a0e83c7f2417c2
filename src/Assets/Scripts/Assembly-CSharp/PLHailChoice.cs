/// <summary>
/// One dialogue option on a comms target. Subclasses supply the text, and OnSelect is called with
/// authority and local flags.
/// </summary>
public class PLHailChoice
{
	public PLHailChoiceDelegate OnSelect;

	public bool IsAvailable = true;

	public virtual string GetText()
	{
		return "";
	}
}
