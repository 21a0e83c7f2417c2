/// <summary>
/// A dialogue option with fixed text whose selection goes straight to the given delegate.
/// </summary>
public class PLHailChoice_SimpleCustom : PLHailChoice
{
	public string LeftText;

	public PLHailChoice_SimpleCustom(string inText, PLHailChoiceDelegate inOnSelectDelegate)
	{
		LeftText = inText;
		OnSelect = inOnSelectDelegate;
	}

	public override string GetText()
	{
		return LeftText;
	}
}
