/*
 * Drives a tab header button; pressing it sets PLTabMenu's CurrentTabIndex to TabIndex. Each frame
 * the current tab is drawn white at full alpha and others grey at their hover alpha, 1 when
 * hovered and 0.5 otherwise.
 */
using UnityEngine;

public class TabMenuTopButton : MonoBehaviour
{
	private UILabel m_Label;

	private UISprite m_BG;

	public int TabIndex;

	private bool wasCurrentTabLastFrame;

	private void Start()
	{
		m_Label = GetComponent<UILabel>();
		m_BG = GetComponentInChildren<UISprite>();
		OnHoverOut();
	}

	private void Update()
	{
		float alpha = m_Label.alpha;
		if (IsCurrentTab())
		{
			m_Label.color = Color.white;
			m_BG.color = Color.grey * 0.33f;
			m_Label.alpha = 1f;
			wasCurrentTabLastFrame = true;
			return;
		}
		m_Label.color = Color.grey;
		m_BG.color = Color.grey * 0.1f;
		m_Label.alpha = alpha;
		// When the tab stops being current, alpha drops once to the unhovered 0.5, since being
		// current forced it to 1.
		if (wasCurrentTabLastFrame)
		{
			wasCurrentTabLastFrame = false;
			OnHoverOut();
		}
	}

	private bool IsCurrentTab()
	{
		if (PLTabMenu.Instance != null)
		{
			return PLTabMenu.Instance.CurrentTabIndex == TabIndex;
		}
		return false;
	}

	public void OnHoverOver()
	{
		if (m_Label != null)
		{
			m_Label.alpha = 1f;
		}
	}

	public void OnHoverOut()
	{
		if (m_Label != null)
		{
			m_Label.alpha = 0.5f;
		}
	}

	public void OnPress()
	{
		PLTabMenu.Instance.CurrentTabIndex = TabIndex;
	}
}
