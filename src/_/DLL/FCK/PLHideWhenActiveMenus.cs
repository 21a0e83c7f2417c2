/*
 * Disables this object's UIPanel while the main menu reports any active menus, checking every
 * frame. It does nothing if the object has no UIPanel.
 */
using UnityEngine;

public class PLHideWhenActiveMenus : MonoBehaviour
{
	private void Start()
	{
		this.Panel = base.GetComponent<UIPanel>();
	}

	private void Update()
	{
		if (this.Panel != null)
		{
			this.Panel.enabled = (PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0);
		}
	}

	private UIPanel Panel;
}
