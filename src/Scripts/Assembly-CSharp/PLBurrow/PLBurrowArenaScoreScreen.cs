/*
 * Shows the number of enemies in the arena as a large figure under a fixed heading. Start finds an
 * arena when none is assigned, and SetupUI builds the background, the logo, the count and the
 * heading. Update applies a random glitch to the screen material, writes the count and shows the
 * background only while the arena is active.
 */
using System;
using UnityEngine;

public class PLBurrowArenaScoreScreen : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		if (this.MyArena == null)
		{
			this.MyArena = UnityEngine.Object.FindObjectOfType<PLBurrowArena>();
		}
		this.ScreenID = 12;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		this.BG = base.CreateTexture(this.BGTexture, new Vector3(0f, 0f), new Vector3(512f, 512f), Color.white, null, UIWidget.Pivot.TopLeft);
		this.BG_Logo = base.CreateTexture(this.ArenaLogo, new Vector3(0f, 0f), new Vector3(512f, 512f), Color.white, null, UIWidget.Pivot.TopLeft);
		// Font size 100 drawn at half scale, centred at x 256, which is the middle of the 512-wide
		// background.
		this.EnemyCountValue = base.CreateLabel("", new Vector3(256f, -356f), 100, Color.white, this.BG.transform, UIWidget.Pivot.Center);
		this.EnemyCountValue.transform.localScale = Vector3.one * 0.5f;
		this.EnemyCountValue.trueTypeFont = PLGlobal.Instance.AlienFont1;
		UILabel uilabel = base.CreateLabel("ENEMIES IN THE ARENA", new Vector3(256f, -200f), 50, Color.white, this.BG.transform, UIWidget.Pivot.Center);
		uilabel.trueTypeFont = PLGlobal.Instance.AlienFont1;
		// The heading is widened to 1200, more than twice the background width.
		uilabel.width = 1200;
	}

	public override void Update()
	{
		base.Update();
		Vector3 onUnitSphere = UnityEngine.Random.onUnitSphere;
		this.MyRenderer.material.SetVector("_GlitchVector", new Vector4(onUnitSphere.x, onUnitSphere.y, onUnitSphere.z, 0f));
		this.MyRenderer.material.SetFloat("_GlitchPercent", Mathf.Pow(UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f), 9f));
		// The master client counts its own SpawnedPawns list, while other clients show the plain
		// Client_SpawnedPawnsCount number held on the arena.
		if (PhotonNetwork.isMasterClient)
		{
			PLGlobal.SafeLabelSetText(this.EnemyCountValue, this.MyArena.SpawnedPawns.Count.ToString());
		}
		else
		{
			PLGlobal.SafeLabelSetText(this.EnemyCountValue, this.MyArena.Client_SpawnedPawnsCount.ToString());
		}
		if (this.MyArena != null)
		{
			PLGlobal.SafeGameObjectSetActive(this.BG.gameObject, this.MyArena.ArenaIsActive);
			PLGlobal.SafeGameObjectSetActive(this.BG_Logo.gameObject, !this.MyArena.ArenaIsActive);
		}
	}

	public override bool UIIsSetup()
	{
		// Setup is complete only after BG exists.
		return base.UIIsSetup() && this.BG != null;
	}

	public PLBurrowArena MyArena;

	public Texture2D BGTexture;

	public UILabel EnemyCountValue;

	public Texture2D ArenaLogo;

	private UIWidget BG;

	private UIWidget BG_Logo;
}
