/// <summary>
/// A dialogue option with fixed text that carries an integer. On selection it passes that integer,
/// along with the authority and local flags, to its delegate.
/// </summary>
public class PLHailChoice_SimpleCustomData : PLHailChoice
{
	public string LeftText;

	private PLHailChoiceDelegateData DataDelegate;

	private int Data;

	public PLHailChoice_SimpleCustomData(string inText, PLHailChoiceDelegateData inDataDelegate, int inData)
	{
		LeftText = inText;
		OnSelect = OnSelectWithData;
		DataDelegate = inDataDelegate;
		Data = inData;
	}

	private void OnSelectWithData(bool authority, bool local)
	{
		DataDelegate(Data, authority, local);
	}

	public override string GetText()
	{
		return LeftText;
	}

	public int GetData()
	{
		return Data;
	}
}
