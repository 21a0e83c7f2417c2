/*
 * Displays a one-line arena status over a glitching background, and shows the arena logo when no
 * arena is running. Every frame, Update derives the status from the arena's active and spawning
 * flags and its wave timer. When that text changes, the change time is recorded and the text is
 * typed out over one second.
 */
using System;
using UnityEngine;

public class PLBurrowArenaStatusScreen : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		if (this.MyArena == null)
		{
			this.MyArena = FindObjectOfType<PLBurrowArena>();
		}
		this.ScreenID = 5;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		this.BG = base.CreateTexture(this.BGTexture, new Vector3(0f, 0f), new Vector3(512f, 512f), Color.white, null, UIWidget.Pivot.TopLeft);
		this.BG_Logo = base.CreateTexture(this.ArenaLogo, new Vector3(0f, 0f), new Vector3(512f, 512f), Color.white, null, UIWidget.Pivot.TopLeft);
		this.MainLabel = this.CreateLabel(this.currentStatusText, new Vector3(256f, -256f), 40, Color.white, this.BG.transform, UIWidget.Pivot.Center);
		this.MainLabel.trueTypeFont = PLGlobal.Instance.AlienFont1;
	}

	public override void Update()
	{
		base.Update();
		Vector3 onUnitSphere = UnityEngine.Random.onUnitSphere;
		this.MyRenderer.material.SetVector("_GlitchVector", new Vector4(onUnitSphere.x, onUnitSphere.y, onUnitSphere.z, 0f));
		// This uses an exponent of 7, not 9, so glitches here are somewhat stronger. For example,
		// 0.729^7 is about 0.11.
		this.MyRenderer.material.SetFloat("_GlitchPercent", Mathf.Pow(UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f), 7f));
		if (this.MyArena != null)
		{
			PLGlobal.SafeGameObjectSetActive(this.BG.gameObject, this.MyArena.ArenaIsActive);
			PLGlobal.SafeGameObjectSetActive(this.BG_Logo.gameObject, !this.MyArena.ArenaIsActive);
			string text = "";
			if (this.MyArena.ArenaIsActive)
			{
				// While spawning, the first 5 timer units show the setup text and later ones show
				// the enemy text. Once spawning stops, the screen shows "FIGHT!". An inactive
				// arena shows an empty string.
				if (this.MyArena.WaveIsActivelySpawning)
				{
					if (this.MyArena.GetWaveTimer() < 5f)
					{
						text = "Setting up the arena . . .";
					}
					else
					{
						text = "Adding some enemies . . .";
					}
				}
				else
				{
					text = "FIGHT!";
				}
			}
			else
			{
				text = "";
			}
			// The timestamp is reset only on a real change, so the reveal does not restart every
			// frame.
			if (this.currentStatusText != text)
			{
				this.currentStatusText = text;
				this.textChangedTime = Time.time;
			}
			if (Time.time - this.textChangedTime < 1f)
			{
				// The reveal length is round(length * elapsed). For example, "FIGHT!" (6
				// characters) 0.5 seconds after a change shows "FIG". An empty status yields
				// Substring(0, 0).
				float num = Mathf.Clamp01(Time.time - this.textChangedTime);
				PLGlobal.SafeLabelSetText(this.MainLabel, this.currentStatusText.Substring(0, Mathf.RoundToInt((float)this.currentStatusText.Length * num)));
				return;
			}
			PLGlobal.SafeLabelSetText(this.MainLabel, this.currentStatusText);
		}
	}

	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && this.BG != null;
	}

	public PLBurrowArena MyArena;

	public Texture2D BGTexture;

	public Texture2D ArenaLogo;

	private UIWidget BG;

	private UIWidget BG_Logo;

	public string currentStatusText = "";

	public UILabel MainLabel;

	private float textChangedTime;
}
