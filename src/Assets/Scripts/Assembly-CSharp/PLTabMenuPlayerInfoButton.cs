/*
 * Drives a player-overview button in the tab menu. Start wires the hover button's click and hover
 * events to these handlers, and a release is forwarded to the owning PLOverviewPlayerInfoDisplay.
 * Each frame the label takes the shown player's class color, or grey without a player or with
 * class -1. While under the pointer it shows a tooltip chosen by the label's exact text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PLTabMenuPlayerInfoButton : MonoBehaviour
{
	public PLOverviewPlayerInfoDisplay MyPID;

	public Text m_Label;

	public Image m_BG;

	private void Start()
	{
		// These public fields are overwritten in Start by lookups on this object and its children.
		m_Label = GetComponentInChildren<Text>();
		m_BG = GetComponent<Image>();
		OnHoverOut();
		PLUnityUIHoverButton component = GetComponent<PLUnityUIHoverButton>();
		if (component != null)
		{
			((UnityEvent)(object)component.onClick).AddListener((UnityAction)delegate
			{
				OnRelease();
			});
			((UnityEvent)(object)component.OnHoverBeginEvent).AddListener((UnityAction)delegate
			{
				OnHoverOver();
			});
			((UnityEvent)(object)component.OnHoverEndEvent).AddListener((UnityAction)delegate
			{
				OnHoverOut();
			});
		}
	}

	private void Update()
	{
		if (MyPID != null && MyPID.MyPlayer != null && MyPID.MyPlayer.GetClassID() != -1)
		{
			((Graphic)m_Label).color = PLGlobal.Instance.ClassColors[MyPID.MyPlayer.GetClassID()];
		}
		else
		{
			((Graphic)m_Label).color = Color.grey;
		}
		// Tooltip logic runs only while the input module reports this object under the pointer.
		if (!(PLTabMenu.Instance != null) || !(PLTabMenu.Instance.StandaloneInputModule != null) || !(PLTabMenu.Instance.StandaloneInputModule.GameObjectUnderPointer() == ((Component)this).gameObject))
		{
			return;
		}
		// Compares exact label strings; any other text hides the tooltip.
		if (m_Label.text == "Add PiBot" || m_Label.text == "Add SciBot" || m_Label.text == "Add WeapBot" || m_Label.text == "Add EngBot")
		{
			PLInGameUI.SetTooltipMiniText(PLLocalize.Localize("Adds an AI bot to the crew", false), true, false);
		}
		else if (m_Label.text == "Remove Bot")
		{
			PLInGameUI.SetTooltipMiniText(PLLocalize.Localize("Removes an AI bot from the crew", false), true, false);
		}
		else if (m_Label.text == "AI Priorities")
		{
			PLInGameUI.SetTooltipMiniText(PLLocalize.Localize("Allows the Captain to set priorities for AI crewmembers.", false), true, false);
		}
		else
		{
			PLInGameUI.HidePersistantMiniTooltip();
		}
	}

	/// <summary>
	/// Left empty; the tooltip is driven from Update.
	/// </summary>
	public void OnHoverOver()
	{
	}

	public void OnHoverOut()
	{
		PLInGameUI.HidePersistantMiniTooltip();
	}

	public void OnRelease()
	{
		if (MyPID != null)
		{
			MyPID.OnButtonPress(this);
		}
	}
}
