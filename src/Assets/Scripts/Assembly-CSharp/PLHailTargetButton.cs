/*
 * Gives hover feedback on a hail-target label and its parent's background texture. On click it
 * hands MyHailTarget to OnPressDelegate only when no main-menu panels are open and the tab menu is
 * active.
 */
using UnityEngine;

public class PLHailTargetButton : MonoBehaviour
{
	private UILabel m_Label;

	private UITexture m_BG;

	public PLHailTarget MyHailTarget;

	public HailTargetOnPressDelegate OnPressDelegate;

	private void Start()
	{
		m_Label = GetComponent<UILabel>();
		m_BG = base.transform.parent.GetComponent<UITexture>();
		// Starts in the unhovered colors.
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
			m_BG.color = Color.grey;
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

	public void OnClick()
	{
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && PLTabMenu.Instance.TabMenuActive && OnPressDelegate != null)
		{
			OnPressDelegate(MyHailTarget);
		}
	}
}
