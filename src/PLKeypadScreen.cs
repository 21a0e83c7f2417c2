/*
 * Adds no widgets or checks of its own, so setup and the setup test behave exactly as in
 * PLUIScreen.
 */
using UnityEngine;

public class PLKeypadScreen : PLUIScreen
{
	protected override void SetupUI()
	{
		base.SetupUI();
	}

	public override bool UIIsSetup()
	{
		return base.UIIsSetup();
	}
}
