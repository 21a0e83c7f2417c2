/// <summary>
/// A dialogue option backed by a LineData. On selection it passes that line to its delegate, and it
/// shows the line's first text option.
/// </summary>
public class PLHailChoice_LineData : PLHailChoice
{
	public LineData LineData;

	public PLHailChoiceDelegateLineData LineDataDelegate;

	public PLHailChoice_LineData(LineData inLineData, PLHailChoiceDelegateLineData inOnSelectDelegate)
	{
		LineData = inLineData;
		LineDataDelegate = inOnSelectDelegate;
		OnSelect = OnSelectLineData;
	}

	private void OnSelectLineData(bool authority, bool local)
	{
		LineDataDelegate(LineData, authority, local);
	}

	public override string GetText()
	{
		return LineData.TextOptions[0];
	}
}
