/*
 * Asks for analytics consent in a dialog the user cannot close, built on the shared dynamic basic
 * menu. OnEnter fills the menu with a title, an explanation and an ON and an OFF button, and Draw
 * keeps it active each frame. Both buttons record "AnalyticsOptInShown" as "true" in the current
 * options, store their choice under "UnityAnalytics" as the string "true" or "false", and close
 * the dialog. ClickRequestData also marks the prompt shown, then asks Unity's DataPrivacy service
 * for a privacy URL. The answer comes back asynchronously to OpenUrl or OnFailure.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class PLOptInStatCollectionMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.borderWidth = 0.6f;
		this.borderHeight = 0.4f;
		this.borderMinWidth = 580f;
		this.borderMinHeight = 340f;
		this.userCanClose = false;
		this.MenuTitle = PLLocalize.Localize("Data Privacy Information", false);
	}

	public override void OnEnter()
	{
		base.OnEnter();
		PLUIDynamicBasicMenu.Instance.Enter();
		PLUIDynamicBasicMenu.Instance.ClearCommands();
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Image(new Rect(new Vector2(0f, 0f), new Vector2(1200f, 800f)), Color.black, PLUIDynamicBasicMenu.Instance.TabMenuFill, Image.Type.Sliced));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 350f), new Vector2(800f, 420f)), Color.white, PLLocalize.Localize("Data Privacy Information", false), 45, TextAnchor.MiddleCenter, false));
		PLUIDynamicBasicMenu.Instance.AddCommand(new DBM_Text(new Rect(new Vector2(0f, 90f), new Vector2(800f, 420f)), Color.white, PLLocalize.Localize("Sending analytics helps us improve the game and enables us to make more informed decisions for balancing and gameplay.\n\nDisabling analytics will also disable automatic performance/error/crash reporting which helps us fix bugs faster\n\nWe offer a way to request the collected data to view or delete it. You can access these settings at any time in the Game Settings menu.", false), 22, TextAnchor.UpperCenter, false));
		// The ON button is the larger, upper one at y -70, and the OFF button is smaller and below
		// at y -220.
		this.continueBtn = new DBM_Button(new Rect(0f, -70f, 800f, 150f), Color.white, PLLocalize.Localize("Continue With Analytics ON", false), new ButtonClick(this.ClickTurnOnAnalytics), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		this.turnOffBtn = new DBM_Button(new Rect(0f, -220f, 500f, 100f), Color.white, PLLocalize.Localize("Continue With Analytics OFF", false), new ButtonClick(this.ClickTurnOffAnalytics), PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.continueBtn);
		PLUIDynamicBasicMenu.Instance.AddCommand(this.turnOffBtn);
	}

	/// <summary>
	/// The dialog closes at once and does not wait for the URL request, so the browser may open
	/// after the menu is gone.
	/// </summary>
	private void ClickRequestData()
	{
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("AnalyticsOptInShown", "true");
		this.OpenDataPrivacyUrl();
		this.MainMenu.CloseActiveMenu();
	}

	/// <summary>
	/// Options are stored as strings, so readers of "UnityAnalytics" must compare against "true" or
	/// "false".
	/// </summary>
	private void ClickTurnOffAnalytics()
	{
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("AnalyticsOptInShown", "true");
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("UnityAnalytics", "false");
		this.MainMenu.CloseActiveMenu();
	}

	private void ClickTurnOnAnalytics()
	{
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("AnalyticsOptInShown", "true");
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("UnityAnalytics", "true");
		this.MainMenu.CloseActiveMenu();
	}

	/// <summary>
	/// Marks the prompt as shown without writing any analytics choice, leaving the existing
	/// "UnityAnalytics" value as it is.
	/// </summary>
	private void ClickSkip()
	{
		PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("AnalyticsOptInShown", "true");
		this.MainMenu.CloseActiveMenu();
	}

	private void OnFailure(string reason)
	{
		Debug.LogWarning(string.Format("Failed to get data privacy url: {0}", reason));
	}

	/// <summary>
	/// Success callback for FetchPrivacyUrl. It logs the URL, sets urlOpened and hands the URL to
	/// the system browser.
	/// </summary>
	private void OpenUrl(string url)
	{
		Debug.Log(string.Format("Received data privacy URL: {0}", url));
		this.urlOpened = true;
		Application.OpenURL(url);
	}

	/// <summary>
	/// Both callbacks are passed as delegates to Unity's DataPrivacy fetch, and exactly one of them
	/// receives the result.
	/// </summary>
	private void OpenDataPrivacyUrl()
	{
		DataPrivacy.FetchPrivacyUrl(new Action<string>(this.OpenUrl), new Action<string>(this.OnFailure));
	}

	public override void Draw(bool inputEnabled = true)
	{
		PLUIDynamicBasicMenu.Instance.Activate();
	}

	public PLOptInStatCollectionMenu()
	{
	}

	private DBM_Button continueBtn;

	private DBM_Button turnOnBtn;

	private DBM_Button turnOffBtn;

	private DBM_Text requestBtnExtraLabel;

	private DBM_Text continueBtnExtraLabel;

	private DBM_Text turnOffBtnExtraLabel;

	private DBM_Text turnOnBtnExtraLabel;

	private bool urlOpened;
}
