/*
 * Shows a single-page weapons demonstration signup tied to a PLBurrowArena. The page shows only
 * while no arena is running and none is reported as cleared. A class-0 player's click asks the
 * master client to start the arena without a credit charge.
 */
using UnityEngine;

public class PLWeaponsTestSignupScreen : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		if (this.MyArena == null)
		{
			this.MyArena = FindObjectOfType<PLBurrowArena>();
		}
		// This screen shares ScreenID 15 with the other signup and race screens.
		this.ScreenID = 15;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		this.BG = base.CreateTexture(this.BGTexture, new Vector3(0f, 0f), new Vector3(512f, 512f), Color.white, null, UIWidget.Pivot.TopLeft);
		this.CreateLabel("LIABILITY RELEASE", new Vector3(256f, -90f), 26, PLGlobal.Instance.Galaxy.GetFactionColorForID(2), this.BG.transform, UIWidget.Pivot.Center);
		this.CreateLabel("W.D. LABS - WEAPONS DEMONSTRATION", new Vector3(256f, -160f), 15, Color.white, this.BG.transform, UIWidget.Pivot.Center);
		this.CreateParagraph("DEFEAT 5 WAVES", new Vector3(256f, -320f), 22, 1800, 1000, Color.white, this.BG.transform, UIWidget.Pivot.Center);
		this.CreateButtonEditable("Start", "Start Demo", new Vector3(56f, -390f), new Vector2(400f, 60f), PLGlobal.Instance.Galaxy.GetFactionColorForID(2), out this.Step0ButtonLabel, this.BG.transform, UIWidget.Pivot.TopLeft);
	}

	public override void Update()
	{
		base.Update();
		// The page hides while the arena runs, and also once GetArenaIDCleared returns anything
		// other than -1.
		PLGlobal.SafeGameObjectSetActive(this.BG.gameObject, !this.MyArena.ArenaIsActive && this.MyArena.GetArenaIDCleared() == -1);
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			this.Step0ButtonLabel.text = "Start Demo";
			return;
		}
		// Players without class ID 0 see the captain-only label, and their clicks are ignored.
		this.Step0ButtonLabel.text = "Start (Captain Only)";
	}

	public override void OnButtonClick(UIWidget inButton)
	{
		base.OnButtonClick(inButton);
		// The button name is not checked. The screen creates only the Start button, and any
		// class-0 click sends StartArena_NoCredits with argument 0.
		if (this.MyArena != null && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
		{
			this.MyArena.photonView.RPC("StartArena_NoCredits", PhotonTargets.MasterClient, new object[]
			{
				0
			});
		}
	}

	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && this.BG != null;
	}

	public PLBurrowArena MyArena;

	public Texture2D BGTexture;

	private UIWidget BG;

	private UILabel Step0ButtonLabel;
}
