/*
 * Holds UI references and a DisplayOrder record for one on-screen entry; its Update has no body.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLDisplayOrder : MonoBehaviour
{
	private void Update()
	{
	}

	private bool IsHoveredOver;

	private float LastHoverOverTime;

	public RectTransform RootObj;

	public Image BGTexture;

	public DisplayOrder MyDisplayOrderInfo;

	public delegate void OnHoverOverDelegate();
}
