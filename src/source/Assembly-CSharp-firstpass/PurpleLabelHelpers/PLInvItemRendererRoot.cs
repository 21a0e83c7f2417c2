/*
 * While the tab menu reports the mouse over an item image, scrolling moves this object along local
 * Z, 0.015 per scroll unit and opposite the scroll sign. Its local position is then reset to x =
 * 0, y = 0 with z clamped to 0.2..0.6.
 */
using UnityEngine;

public class PLInvItemRendererRoot : MonoBehaviour
{
    private void Start()
    {

    }

    private void Update()
    {
        if (PLTabMenu.Instance != null && PLTabMenu.Instance.Inv_MouseOverItemImage)
        {
            transform.Translate(0f, 0f, Input.mouseScrollDelta.y * -0.015f);
            transform.localPosition = new Vector3(0f, 0f, Mathf.Clamp(transform.localPosition.z, 0.2f, 0.6f));
        }
    }
}
