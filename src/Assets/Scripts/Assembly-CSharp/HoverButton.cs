/*
 * Unity UI button that tracks pointer hover in MouseIsOver and plays a selection sound through
 * PLMusic each time the pointer enters, after the base Button handling has run.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class HoverButton : Button, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
{
	public bool MouseIsOver;

	protected HoverButton()
	{
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		base.OnPointerEnter(eventData);
		MouseIsOver = true;
		PLMusic.PostEvent("play_sx_ui_biscuit_select", base.gameObject);
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		base.OnPointerExit(eventData);
		MouseIsOver = false;
	}
}
