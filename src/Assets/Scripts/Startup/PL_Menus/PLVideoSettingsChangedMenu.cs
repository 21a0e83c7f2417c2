/*
 * Asks whether to keep newly applied video settings while counting down from 30 seconds. Keep
 * closes the prompt, while Discard or running out of time restores the previous options, reapplies
 * them and reopens the video settings menu; the prompt is marked as not closable by the user.
 */
using UnityEngine;

public class PLVideoSettingsChangedMenu : PLMenu
{
	public PLVideoSettingsChangedMenu(PLOptionsData inData)
	{
		// The options captured before the change, which DiscardChanges copies back.
		this.m_PrevOptionsData = inData;
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.borderWidth = 0.6f;
		this.borderHeight = 0.4f;
		this.userCanClose = false;
	}

	public override void Update()
	{
		base.Update();
		this.TimeLeft -= Time.deltaTime;
		if (this.TimeLeft <= 0f)
		{
			this.DiscardChanges();
		}
	}

	public override void Draw(bool inputEnabled = true)
	{
		base.Draw(inputEnabled);
		GUI.Label(new Rect(this.BorderRect.x + this.BorderRect.width * 0.5f, this.BorderRect.y + 25f, 200f, 30f), "Keep Current Video Settings?", PLGlobal.Instance.guiStyleSelectorLabel);
		GUI.Label(new Rect(this.BorderRect.x + this.BorderRect.width * 0.5f, this.BorderRect.y + 50f, 200f, 30f), "Reverting back in " + this.TimeLeft.ToString("0") + " seconds", PLGlobal.Instance.guiStyleSelectorLabel);
		if (GUI.Button(new Rect(this.BorderRect.xMax - 100f - this.borderMargin, this.BorderRect.yMax - 40f - this.borderMargin, 100f, 40f), "Keep"))
		{
			this.MainMenu.CloseActiveMenu();
		}
		if (GUI.Button(new Rect(this.BorderRect.x + this.borderMargin, this.BorderRect.yMax - 40f - this.borderMargin, 100f, 40f), "Discard"))
		{
			this.DiscardChanges();
		}
	}

	private void DiscardChanges()
	{
		// Closing twice removes this prompt and the menu beneath it before a fresh video settings
		// menu is added.
		PLXMLOptionsIO.Instance.CurrentOptions.CopyFrom(this.m_PrevOptionsData);
		PLXMLOptionsIO.Instance.ApplyCurrentVideoSettings();
		this.MainMenu.CloseActiveMenu();
		this.MainMenu.CloseActiveMenu();
		this.MainMenu.AddActiveMenu(new PLVideoSettingsMenu());
	}

	private PLOptionsData m_PrevOptionsData;

	private float TimeLeft = 30f;
}
