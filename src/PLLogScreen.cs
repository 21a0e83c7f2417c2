/*
 * Shows a static log entry as a localized title panel holding a localized paragraph. ScreenTitle
 * and ScreenContent are read once during setup.
 */
using UnityEngine;

public class PLLogScreen : PLUIScreen
{
	protected override void SetupUI()
	{
		base.SetupUI();
		this.LogPanel = base.CreatePanelEditable(PLLocalize.Localize(this.ScreenTitle, false), new Vector3(0f, 0f, 0f), new Vector2(512f, 512f), this.UI_White, out this.LogPanelTitleLabel, null, UIWidget.Pivot.TopLeft);
		// The paragraph is offset 12 right and 50 down inside the panel, placing it below the
		// title.
		this.ContentLabel = base.CreateParagraph(PLLocalize.Localize(this.ScreenContent, false), new Vector3(12f, -50f, 0f), 14, 1880, 1760, this.UI_White, this.LogPanel.transform, UIWidget.Pivot.TopLeft);
	}

	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && this.LogPanel != null;
	}

	public string ScreenTitle;

	public string ScreenContent;

	private UISprite LogPanel;

	private UILabel LogPanelTitleLabel;

	private UILabel ContentLabel;
}
