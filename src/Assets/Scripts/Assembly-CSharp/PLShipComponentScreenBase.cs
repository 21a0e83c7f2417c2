/*
 * Shows the name of the ship's first installed component of a configurable slot type as a bold,
 * centred title on a white panel. SetupUI builds the panel, the title and an inner blank panel.
 * Update then queries the ship stats every frame and refreshes the title from the cached
 * component.
 */
using UnityEngine;

public class PLShipComponentScreenBase : PLUIScreen
{
	protected UILabel m_ComponentPanelLabel;

	protected UILabel m_LeftLabel;

	protected UILabel m_RightLabel;

	protected UISprite m_ComponentPanel;

	protected UITexture m_ComponentIcon;

	protected UIWidget m_MainComponentPanel;

	protected PLShipComponent MyShipComponent;

	public ESlotType SlotType;

	protected override void SetupUI()
	{
		base.SetupUI();
		m_ComponentPanel = CreatePanel("", Vector3.zero, ScreenSize, UI_White, null, UIWidget.Pivot.TopLeft);
		// The title sits at half the screen width and 22 units below the top edge.
		m_ComponentPanelLabel = CreateLabel("", new Vector3(ScreenSize.x * 0.5f, -22f, 0f), 16, Color.black, m_ComponentPanel.cachedTransform, UIWidget.Pivot.Center);
		m_ComponentPanelLabel.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
		m_MainComponentPanel = CreateBlankPanel("MainComponentPanel", new Vector3(11f, -40f, 0f), new Vector2(491f, 250f), m_ComponentPanel.cachedTransform, UIWidget.Pivot.TopLeft);
	}

	public override void Update()
	{
		base.Update();
		if (MyScreenHubBase.OptionalShipInfo.MyStats != null)
		{
			// Only the first match is used. When the slot is empty, the previously cached
			// component is kept, so the title keeps its last name.
			System.Collections.Generic.List<PLShipComponent> componentsOfType = MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(SlotType, false);
			if (componentsOfType.Count > 0)
			{
				MyShipComponent = componentsOfType[0];
			}
			if (MyShipComponent != null)
			{
				m_ComponentPanelLabel.text = MyShipComponent.Name;
			}
		}
	}
}
