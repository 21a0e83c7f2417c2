/// <summary>
/// Screen subclass whose only addition is setting screen identifier 9 after base startup.
/// </summary>
public class PLShipAlertScreen : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		ScreenID = 9;
	}
}
