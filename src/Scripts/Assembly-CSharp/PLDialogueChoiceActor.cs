/*
 * Shows one dialogue choice as a text line and passes a click on it to the dialogue menu's current
 * actor. Update redraws the text every frame from LineData, and OnClick drops clicks that come
 * within half a second of the last accepted one.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLDialogueChoiceActor : MonoBehaviour
{
	public void OnHoverOver()
	{
		this.IsMouseOver = true;
	}

	public void OnHoverOut()
	{
		this.IsMouseOver = false;
	}

	public void OnClick()
	{
		// LastClickProcessTime starts at float.MinValue, so the first click passes the 0.5 second
		// gap.
		if (this.LineData != null && this.DialogueMenu != null && this.DialogueMenu.CurrentActorInstance != null && Time.time - this.LastClickProcessTime > 0.5f)
		{
			PLMusic.PostEvent("play_sx_playermenu_click_major", base.gameObject);
			this.LastClickProcessTime = Time.time;
			this.DialogueMenu.CurrentActorInstance.SelectChoice(this.LineData, false, true);
		}
	}

	private void Update()
	{
		if (this.LineData != null)
		{
			// Only the first entry of TextOptions is shown; ChoiceRight is cleared in both
			// branches.
			this.ChoiceLeft.text = PLLocalize.Localize(this.LineData.TextOptions[0], false);
			this.ChoiceRight.text = "";
			return;
		}
		this.ChoiceLeft.text = "";
		this.ChoiceRight.text = "";
	}

	public LineData LineData;

	public PLDialogueMenu DialogueMenu;

	public Text ChoiceLeft;

	public Text ChoiceRight;

	private bool IsMouseOver;

	private float LastClickProcessTime = float.MinValue;
}
