/*
 * Scrolls ScrollPanel vertically every frame from the mouse wheel, moving 70 units per unit of
 * wheel axis in the inverted direction, starting at 40.
 */
using UnityEngine;

public class PLProgramManagerScreen : MonoBehaviour
{


	private void Start()
	{
	}
	
	private void Update()
	{
		this.Scroll += Input.GetAxis("Mouse ScrollWheel") * -70f;
		this.ScrollPanel.cachedTransform.localPosition = new Vector3(this.ScrollPanel.cachedTransform.localPosition.x, this.Scroll, this.ScrollPanel.cachedTransform.localPosition.z);
	}
	
	public UIPanel ScrollPanel;
	
	private float Scroll = 40f;
}
