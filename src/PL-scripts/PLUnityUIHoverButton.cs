using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A Unity UI button that tracks whether the pointer is over it. It raises its own begin and end
/// hover events alongside the base Button highlight handling.
/// </summary>
public class PLUnityUIHoverButton : Button, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
{
	public bool MouseIsOver;

	public UnityEvent OnHoverBeginEvent;

	public UnityEvent OnHoverEndEvent;

	protected PLUnityUIHoverButton()
	{
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		// The base call is kept so that the Selectable highlight transition still runs.
		base.OnPointerEnter(eventData);
		this.MouseIsOver = true;
		// The serialized events may be unassigned, so each is null-checked before it is invoked.
		if (this.OnHoverBeginEvent != null)
		{
			this.OnHoverBeginEvent.Invoke();
		}
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		base.OnPointerExit(eventData);
		this.MouseIsOver = false;
		if (this.OnHoverEndEvent != null)
		{
			this.OnHoverEndEvent.Invoke();
		}
	}
}
