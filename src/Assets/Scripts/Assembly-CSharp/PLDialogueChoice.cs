/*
 * Gives hover feedback on a hail-choice label and its parent's background texture. On press it
 * hands MyHailChoice to OnPressDelegate, but only when no main-menu panels are open and the tab
 * menu is active.
 */
using UnityEngine;

public class PLDialogueChoice : MonoBehaviour
{
	private UILabel m_Label;

	private UITexture m_BG;

	public PLHailChoice MyHailChoice;

	public HailChoiceOnPressDelegate OnPressDelegate;

	private void Start()
	{
		m_Label = GetComponent<UILabel>();
		m_BG = base.transform.parent.GetComponent<UITexture>();
		// Applies the unhovered colors at startup so the first frame matches the resting look.
		OnHoverOut();
	}

	public void OnHoverOver()
	{
		if (m_Label != null)
		{
			m_Label.color = Color.black;
			m_Label.alpha = 1f;
		}
		if (m_BG != null)
		{
			m_BG.color = PLGlobal.Instance.ClassColors[0];
		}
	}

	public void OnHoverOut()
	{
		if (m_Label != null)
		{
			m_Label.color = Color.white;
			m_Label.alpha = 1f;
		}
		if (m_BG != null)
		{
			m_BG.color = Color.black;
		}
	}

	public void OnPress()
	{
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && PLTabMenu.Instance.TabMenuActive && OnPressDelegate != null)
		{
			OnPressDelegate(MyHailChoice);
		}
	}
}
