/*
 * Draws a 512 by 512 board that lists up to five arena participants in the order of the arena's
 * ParticipantsSortedByScore list, each with an IN or OUT status. Start finds an arena in the scene
 * when none is assigned. SetupUI builds the background, the logo and two columns of labels. Update
 * refreshes those labels and shows the background while the arena is active and the logo
 * otherwise. The labels are children of the background, so they are hidden along with it.
 */
using System;
using UnityEngine;

public class PLBurrowArenaPlayersScreen : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		if (this.MyArena == null)
		{
			this.MyArena = UnityEngine.Object.FindObjectOfType<PLBurrowArena>();
		}
		this.ScreenID = 14;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		this.BG = base.CreateTexture(this.BGTexture, new Vector3(0f, 0f), new Vector3(512f, 512f), Color.white, null, UIWidget.Pivot.TopLeft);
		this.BG_Logo = base.CreateTexture(this.ArenaLogo, new Vector3(0f, 0f), new Vector3(512f, 512f), Color.white, null, UIWidget.Pivot.TopLeft);
		// Five rows are fixed here, and Update loops over the same count, so both must change
		// together.
		this.PlayerNameLabels = new UILabel[5];
		this.PlayerScoreLabels = new UILabel[5];
		// Rows start 80 units down and step 50 further down each time: row 0 sits at -80 and row 4
		// at -280, with names at x 80 and status at x 380.
		float num = -80f;
		for (int i = 0; i < 5; i++)
		{
			this.PlayerNameLabels[i] = base.CreateLabel("", new Vector3(80f, num), 25, Color.white, this.BG.transform, UIWidget.Pivot.TopLeft);
			this.PlayerNameLabels[i].trueTypeFont = PLGlobal.Instance.AlienFont1;
			this.PlayerScoreLabels[i] = base.CreateLabel("", new Vector3(380f, num), 20, Color.white, this.BG.transform, UIWidget.Pivot.TopLeft);
			this.PlayerScoreLabels[i].trueTypeFont = PLGlobal.Instance.AlienFont1;
			num -= 50f;
		}
	}

	public override void Update()
	{
		base.Update();
		Vector3 onUnitSphere = UnityEngine.Random.onUnitSphere;
		this.MyRenderer.material.SetVector("_GlitchVector", new Vector4(onUnitSphere.x, onUnitSphere.y, onUnitSphere.z, 0f));
		// The product of three uniform values raised to the ninth power stays near zero most of
		// the time, so the glitch is faint with rare spikes; for example 0.9*0.9*0.9 = 0.729 gives
		// about 0.058.
		this.MyRenderer.material.SetFloat("_GlitchPercent", Mathf.Pow(UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f), 9f));
		for (int i = 0; i < 5; i++)
		{
			PLPlayer plplayer = null;
			// Slots past the end of the sorted list stay null and fall to the placeholder branch.
			if (i < this.MyArena.ParticipantsSortedByScore.Count)
			{
				plplayer = this.MyArena.ParticipantsSortedByScore[i];
			}
			if (plplayer != null)
			{
				PLGlobal.SafeLabelSetText(this.PlayerNameLabels[i], PLReadableStringManager.Instance.GetFormattedResultFromInputString(plplayer.GetPlayerName(false)));
				// Shows OUT when the player has no pawn, when the pawn has not spawned in the
				// arena, or when it is dead; only a live pawn spawned in the arena shows IN.
				PLGlobal.SafeLabelSetText(this.PlayerScoreLabels[i], (!(plplayer.GetPawn() != null) || !plplayer.GetPawn().SpawnedInArena || plplayer.GetPawn().IsDead) ? "OUT" : "IN");
			}
			else
			{
				PLGlobal.SafeLabelSetText(this.PlayerNameLabels[i], "-");
				PLGlobal.SafeLabelSetText(this.PlayerScoreLabels[i], "");
			}
		}
		if (this.MyArena != null)
		{
			PLGlobal.SafeGameObjectSetActive(this.BG.gameObject, this.MyArena.ArenaIsActive);
			PLGlobal.SafeGameObjectSetActive(this.BG_Logo.gameObject, !this.MyArena.ArenaIsActive);
		}
	}

	public override bool UIIsSetup()
	{
		// Counts as set up only once SetupUI has created the background texture.
		return base.UIIsSetup() && this.BG != null;
	}

	public PLBurrowArena MyArena;

	public Texture2D BGTexture;

	public Texture2D ArenaLogo;

	private UIWidget BG;

	private UIWidget BG_Logo;

	private UILabel[] PlayerNameLabels;

	private UILabel[] PlayerScoreLabels;
}
