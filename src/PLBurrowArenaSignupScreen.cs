/*
 * Runs the two-step arena registration panel. Step 0 (BG) shows the entry terms and the Enter
 * button, and step 1 (BG1) asks the player to confirm the 100-credit payment. StepID is the state
 * shared by the two halves of the screen: OnButtonClick moves it between 0 and 1, and Update uses
 * it each frame to pick which page is visible. Only a local player whose class ID is 0 can advance
 * the steps. Confirming asks the master client to start the arena.
 */
using System;
using UnityEngine;

public class PLBurrowArenaSignupScreen : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		if (this.MyArena == null)
		{
			// Searched only when MyArena was left unassigned. It takes the first PLBurrowArena in
			// the scene.
			this.MyArena = FindObjectOfType<PLBurrowArena>();
		}
		this.ScreenID = 15;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		// Both pages are 512x512, anchored top-left at the same spot. Because the visibility tests
		// in Update require different StepID values, at most one page shows at a time.
		this.BG = base.CreateTexture(this.BGTexture, new Vector3(0f, 0f), new Vector3(512f, 512f), Color.white, null, UIWidget.Pivot.TopLeft);
		this.BG1 = base.CreateTexture(this.BGTexture, new Vector3(0f, 0f), new Vector3(512f, 512f), Color.white, null, UIWidget.Pivot.TopLeft);
		this.CreateLabel("REGISTRATION", new Vector3(256f, -90f), 26, Color.magenta, this.BG.transform, UIWidget.Pivot.Center).trueTypeFont = PLGlobal.Instance.AlienFont1;
		this.CreateLabel("100 CREDITS TO ENTER", new Vector3(256f, -160f), 15, Color.cyan, this.BG.transform, UIWidget.Pivot.Center).trueTypeFont = PLGlobal.Instance.AlienFont1;
		this.CreateParagraph("DEFEAT 10 CYCLES TO WIN 50,000 CREDITS", new Vector3(256f, -320f), 15, 1800, 1000, Color.white, this.BG.transform, UIWidget.Pivot.Center).trueTypeFont = PLGlobal.Instance.AlienFont1;
		// This is the only label kept in a field, because Update rewrites its text every frame.
		this.CreateButtonEditable("Enter_Tournament", "Enter Tournament", new Vector3(56f, -390f), new Vector2(400f, 60f), Color.cyan, out this.Step0ButtonLabel, this.BG.transform, UIWidget.Pivot.TopLeft);
		this.Step0ButtonLabel.trueTypeFont = PLGlobal.Instance.AlienFont1;
		this.CreateLabel("CONFIRM\nPAYMENT", new Vector3(256f, -110f), 28, Color.magenta, this.BG1.transform, UIWidget.Pivot.Center).trueTypeFont = PLGlobal.Instance.AlienFont1;
		this.CreateParagraph("CONFIRM PAYMENT OF 100 CREDITS", new Vector3(256f, -215f), 15, 1800, 1000, Color.white, this.BG1.transform, UIWidget.Pivot.Center).trueTypeFont = PLGlobal.Instance.AlienFont1;
		UILabel uilabel;
		this.CreateButtonEditable("Enter_Tournament_Actual", "CONFIRM", new Vector3(56f, -330f), new Vector2(400f, 65f), Color.cyan, out uilabel, this.BG1.transform, UIWidget.Pivot.TopLeft);
		uilabel.trueTypeFont = PLGlobal.Instance.AlienFont1;
		this.CreateButtonEditable("Cancel_To_0", "CANCEL", new Vector3(56f, -410f), new Vector2(400f, 45f), Color.cyan, out uilabel, this.BG1.transform, UIWidget.Pivot.TopLeft);
		uilabel.trueTypeFont = PLGlobal.Instance.AlienFont1;
	}

	public override void Update()
	{
		base.Update();
		Vector3 onUnitSphere = UnityEngine.Random.onUnitSphere;
		this.MyRenderer.material.SetVector("_GlitchVector", new Vector4(onUnitSphere.x, onUnitSphere.y, onUnitSphere.z, 0f));
		// Cubing the randomness and then raising it to the 9th power keeps glitches rare. For
		// example, 0.9*0.9*0.9 = 0.729 gives about 0.058, and 0.5^3 = 0.125 gives roughly 7e-9.
		this.MyRenderer.material.SetFloat("_GlitchPercent", Mathf.Pow(UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f), 9f));
		// Both pages also hide while the arena is running, or while GetArenaIDCleared reports
		// anything other than -1.
		PLGlobal.SafeGameObjectSetActive(this.BG.gameObject, this.StepID == 0 && !this.MyArena.ArenaIsActive && this.MyArena.GetArenaIDCleared() == -1);
		PLGlobal.SafeGameObjectSetActive(this.BG1.gameObject, this.StepID == 1 && !this.MyArena.ArenaIsActive && this.MyArena.GetArenaIDCleared() == -1);
		// Class ID 0 is the role the screen's own text calls Captain. Every other player sees the
		// captain-only wording.
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			this.Step0ButtonLabel.text = "Enter Tournament";
			return;
		}
		this.Step0ButtonLabel.text = "Enter (Captain Only)";
	}

	public override void OnButtonClick(UIWidget inButton)
	{
		base.OnButtonClick(inButton);
		// Clicks from anyone other than class 0, or with no arena or no local player, are silently
		// ignored.
		if (this.MyArena != null && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			if (inButton.name == "Enter_Tournament")
			{
				this.StepID++;
				return;
			}
			if (inButton.name == "Enter_Tournament_Actual")
			{
				// The 100-credit requirement is checked here against the crew's current credits
				// before the request is sent.
				if (PLServer.Instance.CurrentCrewCredits >= 100)
				{
					// The start request goes only to the master client, with argument 0. The page
					// returns to step 0 so it is ready once the arena ends.
					this.MyArena.photonView.RPC("StartArena", PhotonTargets.MasterClient, new object[]
					{
						0
					});
					this.StepID = 0;
					return;
				}
				PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("You don't have enough credits to enter the tournament!", false);
				return;
			}
			else
			{
				if (inButton.name == "Cancel_To_0")
				{
					this.StepID = 0;
				}
			}
		}
	}

	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && this.BG != null;
	}

	public PLBurrowArena MyArena;

	public Texture2D BGTexture;

	private UIWidget BG;

	private UIWidget BG1;

	public int StepID;

	private UILabel Step0ButtonLabel;
}
