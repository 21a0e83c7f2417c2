/*
 * Drives the dialogue panel for CurrentActorInstance. Each frame it spawns a button from
 * ChoicePrefabActor for every available line not yet shown and stacks kept buttons in a column 48
 * units apart. It destroys buttons whose line is no longer available, and rebuilds the history
 * labels only when the history text changes. A permanent end-conversation button built in Start is
 * moved to the bottom of the list. Assigning CurrentActorInstance opens the panel; clearing it
 * closes it, and the next Update then hides RootWidget.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PLDialogueMenu : MonoBehaviour
{
	public GameObject ChoicePrefabActor;

	public PLDialogueActorInstance CurrentActorInstance;

	public RectTransform RootWidget;

	public RectTransform DragObject;

	public Text DialogueTextLabel;

	public Text DialogueTextRightLabel;

	public Text ActorNameLabel;

	public RectTransform ChoiceGrid;

	public RectTransform ContentRoot;

	public ScrollRect DialogueScrollView;

	/// <summary>
	/// Last history string rendered, wrapped in newlines; labels, layout and scroll are rebuilt
	/// only when this differs.
	/// </summary>
	public string DisplayedString = "";

	private int DefaultFontSize;

	/// <summary>
	/// Seconds since the panel was last shown; closing on no current line needs more than 1 and
	/// closing on B release needs more than 0.1.
	/// </summary>
	private float TimeDisplayed;

	/// <summary>
	/// Seconds accumulated while hidden, reset to zero on every shown frame.
	/// </summary>
	public float TimeNotDisplayed;

	public List<PLDialogueChoiceActor> AllDisplayedDialogueChoiceActors = new List<PLDialogueChoiceActor>();

	/// <summary>
	/// Its LineData is built here, so the stale-choice pass always keeps it.
	/// </summary>
	private PLDialogueChoiceActor dca_EndConvo;

	private LineData dca_LineData;

	private void Start()
	{
		// The end-conversation choice is created once: its text is the fixed label and it carries
		// a single action of type "10".
		GameObject obj = Object.Instantiate(ChoicePrefabActor);
		dca_EndConvo = obj.GetComponent<PLDialogueChoiceActor>();
		if (dca_EndConvo != null)
		{
			dca_LineData = new LineData();
			dca_LineData.TextOptions.Add("[End Conversation]");
			LineActionData lineActionData = new LineActionData();
			lineActionData.Type = "10";
			dca_LineData.Actions.Add(lineActionData);
			dca_EndConvo.LineData = dca_LineData;
			dca_EndConvo.DialogueMenu = this;
		}
		DefaultFontSize = DialogueTextLabel.fontSize;
		// Parented to the grid with position, rotation and scale reset so the prefab's own
		// transform does not offset it.
		obj.transform.parent = ((Component)ChoiceGrid).transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
		AllDisplayedDialogueChoiceActors.Add(dca_EndConvo);
		obj.transform.parent = ((Component)ChoiceGrid).transform;
	}

	private void Update()
	{
		// Hidden while there is no actor, or while the item shop reports trader info.
		if (CurrentActorInstance == null || (PLTabMenu.Instance.ItemShopMenu != null && PLTabMenu.Instance.ItemShopMenu.GetTraderInfo() != null))
		{
			TimeNotDisplayed += Time.deltaTime;
			TimeDisplayed = 0f;
			if (((Component)RootWidget).gameObject.activeSelf)
			{
				((Component)RootWidget).gameObject.SetActive(false);
			}
			return;
		}
		TimeNotDisplayed = 0f;
		CurrentActorInstance.LastDialogueActorIsActiveTime = Time.time;
		// Adds a button for each available line not already shown; IsDisplayingChoice compares
		// references, so distinct LineData objects get separate buttons.
		foreach (LineData item in CurrentActorInstance.AllAvailableChoices())
		{
			if (item != null && !IsDisplayingChoice(item))
			{
				GameObject obj = Object.Instantiate(ChoicePrefabActor);
				PLDialogueChoiceActor component = obj.GetComponent<PLDialogueChoiceActor>();
				if (component != null)
				{
					component.LineData = item;
					component.DialogueMenu = this;
				}
				obj.transform.parent = ((Component)ChoiceGrid).transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localRotation = Quaternion.identity;
				obj.transform.localScale = Vector3.one;
				AllDisplayedDialogueChoiceActors.Add(component);
				obj.transform.parent = ((Component)ChoiceGrid).transform;
			}
		}
		// Auto-close only after more than a second on screen, so an actor with no current line is
		// still shown for that first second.
		if (TimeDisplayed > 1f && CurrentActorInstance.GetCurrentLine() == null)
		{
			CurrentActorInstance = null;
			PLMusic.PostEvent("play_sx_ui_dialoguebox_close", ((Component)this).gameObject);
			return;
		}
		if (CurrentActorInstance.ActorTypeData != null)
		{
			ActorNameLabel.text = PLLocalize.Localize(CurrentActorInstance.DisplayName, false);
			string text = "\n" + CurrentActorInstance.GetTextHistory() + "\n";
			if (DisplayedString != text)
			{
				DisplayedString = text;
				DialogueTextLabel.text = CurrentActorInstance.GetTextHistoryLeft();
				DialogueTextRightLabel.text = CurrentActorInstance.GetTextHistoryRight();
				// Each label gets its preferred height but at least 600, and ContentRoot the
				// taller plus 45; preferred heights 420 and 900 give 600, 900 and 945.
				float axisSize = Mathf.Clamp(LayoutUtility.GetPreferredHeight(((Component)DialogueTextLabel).GetComponent<RectTransform>()), 600f, float.MaxValue);
				float axisSize2 = Mathf.Clamp(LayoutUtility.GetPreferredHeight(((Component)DialogueTextRightLabel).GetComponent<RectTransform>()), 600f, float.MaxValue);
				((Component)DialogueTextLabel).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, axisSize);
				((Component)DialogueTextRightLabel).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, axisSize2);
				((Component)ContentRoot).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(axisSize, axisSize2) + 45f);
				// For ScrollRect, 0 is the bottom, so new text scrolls into view.
				DialogueScrollView.verticalNormalizedPosition = 0f;
				if (AllDisplayedDialogueChoiceActors.Count > 0)
				{
					// Gives the first button in the list event-system selection for keyboard or
					// controller input.
					EventSystem.current.SetSelectedGameObject(((Component)AllDisplayedDialogueChoiceActors[0]).gameObject);
				}
			}
		}
		List<PLDialogueChoiceActor> list = new List<PLDialogueChoiceActor>();
		// Moves the end button to the end of the list so the layout pass places it lowest.
		if (AllDisplayedDialogueChoiceActors.Count > 0 && AllDisplayedDialogueChoiceActors[AllDisplayedDialogueChoiceActors.Count - 1] != dca_EndConvo)
		{
			AllDisplayedDialogueChoiceActors.Remove(dca_EndConvo);
			AllDisplayedDialogueChoiceActors.Add(dca_EndConvo);
		}
		// Running y offset: kept buttons land at 0, -48, -96 and so on in list order.
		float num = 0f;
		foreach (PLDialogueChoiceActor allDisplayedDialogueChoiceActor in AllDisplayedDialogueChoiceActors)
		{
			bool flag = false;
			// Kept if it is the end button or its line is still among the actor's available
			// choices; others are queued for destruction.
			if (allDisplayedDialogueChoiceActor != null && allDisplayedDialogueChoiceActor.LineData != null && (allDisplayedDialogueChoiceActor == dca_EndConvo || CurrentActorInstance.AllAvailableChoices().Contains(allDisplayedDialogueChoiceActor.LineData)))
			{
				flag = true;
			}
			if (flag)
			{
				((Component)allDisplayedDialogueChoiceActor).transform.localPosition = new Vector3(0f, num, 0f);
				num -= 48f;
			}
			else
			{
				list.Add(allDisplayedDialogueChoiceActor);
			}
		}
		// Removed after the loop because the list cannot change during its own foreach.
		foreach (PLDialogueChoiceActor item2 in list)
		{
			AllDisplayedDialogueChoiceActors.Remove(item2);
			Object.Destroy(((Component)item2).gameObject);
		}
		if (!((Component)RootWidget).gameObject.activeSelf)
		{
			((Component)RootWidget).gameObject.SetActive(true);
		}
		// Closes on Pause, on B release once shown over 0.1 seconds, or when the tab menu is
		// missing or active.
		if (PLInput.Instance.GetButtonDown(PLInputBase.EInputActionName.Pause) || (TimeDisplayed > 0.1f && PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.ButtonB)) || PLTabMenu.Instance == null || PLTabMenu.Instance.TabMenuActive)
		{
			CurrentActorInstance = null;
			PLMusic.PostEvent("play_sx_ui_dialoguebox_close", ((Component)this).gameObject);
		}
		TimeDisplayed += Time.deltaTime;
		((Component)this).transform.localPosition = PLTabMenu.Instance.OffsetForCameraFOV();
		// Font tracks HUDScale at twice the default, with a floor of 14; default 12 with HUDScale
		// 0.5 gives 12, with 0.25 gives 6, raised to 14.
		DialogueTextLabel.fontSize = Mathf.Max(14, Mathf.RoundToInt(PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("HUDScale") * (float)DefaultFontSize * 2f));
		DialogueTextRightLabel.fontSize = DialogueTextLabel.fontSize;
	}

	/// <summary>
	/// Nudges RootWidget up by 0.001 at the end of one frame and back to zero at the end of the
	/// next.
	/// </summary>
	public IEnumerator DelayedPositionReset()
	{
		yield return new WaitForEndOfFrame();
		((Component)RootWidget).transform.localPosition = new Vector3(0f, 0.001f, 0f);
		yield return new WaitForEndOfFrame();
		((Component)RootWidget).transform.localPosition = Vector3.zero;
	}

	private bool IsDisplayingChoice(LineData inChoice)
	{
		foreach (PLDialogueChoiceActor allDisplayedDialogueChoiceActor in AllDisplayedDialogueChoiceActors)
		{
			if (allDisplayedDialogueChoiceActor != null && allDisplayedDialogueChoiceActor.LineData == inChoice)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clearing the actor makes the next Update hide the panel.
	/// </summary>
	public void OnClosePressed()
	{
		CurrentActorInstance = null;
		PLMusic.PostEvent("play_sx_ui_dialoguebox_close", ((Component)this).gameObject);
	}
}
