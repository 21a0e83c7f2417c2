/*
 * Runs a numeric keypad that builds a PIN as a digit string and sends it to the master client to
 * unlock Target. The button names created in SetupUI are matched in OnButtonClick, which appends a
 * digit, deletes one or submits. Update copies the string to its label every frame. It shows
 * either the keypad or the UNLOCKED panel based on Target.IsUnlocked, so the unlock result reaches
 * this screen only through Target's state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLPINUnlockScreen : PLUIScreen
{


	
	private void NumberPadBack()
	{
		// Removes the last digit; an empty entry is left as it is.
		if (this.CurrentPINString.Length > 0)
		{
			this.CurrentPINString = this.CurrentPINString.Substring(0, this.CurrentPINString.Length - 1);
		}
	}

	
	private void TypeSearchNumber(int num)
	{
		// Digits beyond Target.GetNumberOfDigits() are ignored, but the keypad sound still plays.
		if (this.CurrentPINString.Length < this.Target.GetNumberOfDigits())
		{
			this.CurrentPINString += num.ToString();
		}
		base.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_keypad");
	}
	
	
	private void PerformSearch()
	{
		int pin;
		// An empty entry, or one too large for an int, fails to parse and nothing is sent. The
		// parsed number drops leading zeros, so "0042" is sent as 42.
		if (int.TryParse(this.CurrentPINString, out pin))
		{
			this.Target.photonView.RPC("EnterPIN", PhotonTargets.MasterClient, new object[]
			{
				pin
			});
		}
		// The entry is cleared whether or not a PIN was sent, so each submit starts a fresh
		// attempt.
		this.CurrentPINString = "";
	}

	
	public PLPINUnlock Target;
	
	
	private UISprite MainPanel;

	
	private UILabel MainPanelTitleLabel;
	
	
	private UIWidget KeyPadPanel;

	
	private UIWidget UnlockedRootPanel;

	
	private UILabel CurrentPINLabel;

	
	private List<UISprite> NumberPadButtons = new List<UISprite>();
	
	/// <summary>
	/// Digits typed so far; typing through TypeSearchNumber never makes it longer than the target's
	/// digit count.
	/// </summary>
	private string CurrentPINString = "";

	
	protected override void SetupUI()
	{
		base.SetupUI();
		this.MainPanel = base.CreatePanelEditable("Security Console", new Vector3(0f, 0f, 0f), new Vector2(512f, 512f), base.UI_White, out this.MainPanelTitleLabel, null, UIWidget.Pivot.TopLeft);
		this.KeyPadPanel = base.CreateBlankPanel("KeyPadPanel", new Vector3(160f, -330f), new Vector2(512f, 512f), this.MainPanel.transform, UIWidget.Pivot.TopLeft);
		this.UnlockedRootPanel = base.CreateBlankPanel("UnlockedRootPanel", new Vector3(0f, 0f), new Vector2(512f, 512f), this.MainPanel.transform, UIWidget.Pivot.TopLeft);
		base.CreateLabel("UNLOCKED", new Vector3(256f, -256f, 0f), 30, Color.green, this.UnlockedRootPanel.transform, UIWidget.Pivot.Center);
		this.CurrentPINLabel = base.CreateLabel("", new Vector3(100f, 226f, 0f), 36, this.UI_White, this.KeyPadPanel.transform, UIWidget.Pivot.Center);
		this.CurrentPINLabel.spacingX = 40;
		// Buttons go in rows of three with a step of 77 units (72 size plus 5 gap), starting at x
		// -15 and y 151, so 1 to 3 fill the first row and 7 to 9 the third.
		float x = 0f;
		float num = 151f;
		float num2 = x;
		float num3 = num;
		float d = 5f;
		Vector2 v = new Vector2(72f, 72f);
		this.NumberPadButtons.Clear();
		for (int i = 1; i <= 9; i++)
		{
			// The generated name, NumberPad plus the digit, must match the case labels in
			// OnButtonClick for the button to work.
			UISprite item = base.CreateButton("NumberPad" + i.ToString("0"), i.ToString("0"), new Vector3(num2 - 15f, num3, 0f), v, Color.white, this.KeyPadPanel.transform, UIWidget.Pivot.TopLeft);
			this.NumberPadButtons.Add(item);
			num2 += v.x + d;
			// After every third button the row drops by 77 and x resets, so after 9 the next
			// position is the start of a fourth row at y -80.
			if (i % 3 == 0)
			{
				num3 -= v.y + d;
				num2 = x;
			}
		}
		// The fourth row holds back, 0 and submit, in that order.
		this.NumberPadButtons.Add(base.CreateButton("NumberPadBack", "<-", new Vector3(num2 - 15f, num3, 0f), v, Color.white, this.KeyPadPanel.transform, UIWidget.Pivot.TopLeft));
		num2 += v.x + d;
		this.NumberPadButtons.Add(base.CreateButton("NumberPad0", "0", new Vector3(num2 - 15f, num3, 0f), v, Color.white, this.KeyPadPanel.transform, UIWidget.Pivot.TopLeft));
		num2 += v.x + d;
		this.NumberPadButtons.Add(base.CreateButton("NumberPadSearch", ">>", new Vector3(num2 - 15f, num3, 0f), v, Color.white, this.KeyPadPanel.transform, UIWidget.Pivot.TopLeft));
	}

	
	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && this.MainPanel != null;
	}

	
	public override void OnButtonClick(UIWidget inButton)
	{
		string name = inButton.name;
		if (name != null)
		{
			switch (name)
			{
			case "NumberPad0":
				this.TypeSearchNumber(0);
				break;
			case "NumberPad1":
				this.TypeSearchNumber(1);
				break;
			case "NumberPad2":
				this.TypeSearchNumber(2);
				break;
			case "NumberPad3":
				this.TypeSearchNumber(3);
				break;
			case "NumberPad4":
				this.TypeSearchNumber(4);
				break;
			case "NumberPad5":
				this.TypeSearchNumber(5);
				break;
			case "NumberPad6":
				this.TypeSearchNumber(6);
				break;
			case "NumberPad7":
				this.TypeSearchNumber(7);
				break;
			case "NumberPad8":
				this.TypeSearchNumber(8);
				break;
			case "NumberPad9":
				this.TypeSearchNumber(9);
				break;
			// Back and submit play a click here; digit presses get their sound inside
			// TypeSearchNumber.
			case "NumberPadBack":
				this.NumberPadBack();
				base.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
				break;
			case "NumberPadSearch":
				this.PerformSearch();
				base.PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_click");
				break;
			}
		}
	}

	
	public override void Update()
	{
		base.Update();
		if (this.UIIsSetup())
		{
			this.CurrentPINLabel.text = this.CurrentPINString;
			// The keypad and the UNLOCKED label are always shown as opposites of the same
			// IsUnlocked result.
			this.UnlockedRootPanel.gameObject.SetActive(this.Target.IsUnlocked());
			this.KeyPadPanel.gameObject.SetActive(!this.Target.IsUnlocked());
		}
	}
}
