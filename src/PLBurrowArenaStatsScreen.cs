/*
 * Shows live progress for the burrow arena while it runs, and swaps to the arena logo when it is
 * idle. Each frame Update reads the arena's wave index, its wave count and its wave timer. It
 * writes them into labels built once by SetupUI. timerTickSFX reads the same timer to play one
 * tick sound per whole unit of time. prevTime remembers the last unit that played.
 */
using System;
using UnityEngine;

public class PLBurrowArenaStatsScreen : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		if (this.MyArena == null)
		{
			this.MyArena = FindObjectOfType<PLBurrowArena>();
		}
		this.ScreenID = 13;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		this.BG = base.CreateTexture(this.BGTexture, new Vector3(0f, 0f), new Vector3(512f, 512f), Color.white, null, UIWidget.Pivot.TopLeft);
		this.BG_Logo = base.CreateTexture(this.ArenaLogo, new Vector3(0f, 0f), new Vector3(512f, 512f), Color.white, null, UIWidget.Pivot.TopLeft);
		UILabel uilabel = this.CreateLabel("CYCLE", new Vector3(256f, -100f), 70, Color.white, this.BG.transform, UIWidget.Pivot.Center);
		uilabel.trueTypeFont = PLGlobal.Instance.AlienFont1;
		uilabel.spacingX = 2;
		// The value labels are created at size 120 and then scaled down, rather than created at
		// the smaller size.
		this.WaveLabelValue = this.CreateLabel("0", new Vector3(162f, -180f), 120, Color.white, this.BG.transform, UIWidget.Pivot.Center);
		this.WaveLabelValue.trueTypeFont = PLGlobal.Instance.AlienFont1;
		this.WaveLabelValue.transform.localScale = Vector3.one * 0.3f;
		this.WaveMaxValue = this.CreateLabel("0", new Vector3(350f, -180f), 120, Color.white, this.BG.transform, UIWidget.Pivot.Center);
		this.WaveMaxValue.trueTypeFont = PLGlobal.Instance.AlienFont1;
		this.WaveMaxValue.transform.localScale = Vector3.one * 0.3f;
		UILabel uilabel2 = this.CreateLabel("OFFSET", new Vector3(256f, -290f), 70, Color.white, this.BG.transform, UIWidget.Pivot.Center);
		uilabel2.trueTypeFont = PLGlobal.Instance.AlienFont1;
		uilabel2.spacingX = 2;
		this.TimeLabelValue = this.CreateLabel("0", new Vector3(256f, -390f), 120, Color.white, this.BG.transform, UIWidget.Pivot.Center);
		this.TimeLabelValue.trueTypeFont = PLGlobal.Instance.AlienFont1;
		this.TimeLabelValue.transform.localScale = Vector3.one * 0.4f;
	}

	public override void Update()
	{
		base.Update();
		Vector3 onUnitSphere = UnityEngine.Random.onUnitSphere;
		this.MyRenderer.material.SetVector("_GlitchVector", new Vector4(onUnitSphere.x, onUnitSphere.y, onUnitSphere.z, 0f));
		this.MyRenderer.material.SetFloat("_GlitchPercent", Mathf.Pow(UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f), 9f));
		if (this.MyArena != null)
		{
			PLGlobal.SafeGameObjectSetActive(this.BG.gameObject, this.MyArena.ArenaIsActive);
			PLGlobal.SafeGameObjectSetActive(this.BG_Logo.gameObject, !this.MyArena.ArenaIsActive);
			// WaveID is zero-based, so the display adds one. The first wave reads "1".
			PLGlobal.SafeLabelSetText(this.WaveLabelValue, (this.MyArena.WaveID + 1).ToString());
			// The maximum is the number of waves defined for the arena currently selected by
			// ArenaID.
			PLGlobal.SafeLabelSetText(this.WaveMaxValue, this.MyArena.Arenas[this.MyArena.ArenaID].Waves.Count.ToString());
			float waveTimer = this.MyArena.GetWaveTimer();
			// The timer is split into whole groups of 40 plus a remainder. For example, 95 becomes
			// 2 groups with 15 left over and shows "02:15". Both parts are truncated to ints for
			// the D2 format.
			float num = Mathf.Floor(waveTimer / 40f);
			waveTimer -= num * 40f;
			this.timerTickSFX();
			PLGlobal.SafeLabelSetText(this.TimeLabelValue, string.Format("{0:D2}:{1:D2}", (int)num, (int)waveTimer));
		}
	}

	/// <summary>
	/// Plays the tick sound whenever the truncated timer rises above the last value played, and
	/// only while the arena is active.
	/// </summary>
	private void timerTickSFX()
	{
		int num = (int)this.MyArena.GetWaveTimer();
		if (this.MyArena != null && num > this.prevTime && this.MyArena.ArenaIsActive)
		{
			PLMusic.PostEvent("play_sx_planet_theburrow_arena_offset_timer", base.gameObject);
			this.prevTime = num;
		}
		// When the timer truncates to 0, prevTime is cleared so the next wave's count ticks again
		// from the start.
		if (num == 0)
		{
			this.prevTime = 0;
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

	private UILabel WaveLabelValue;

	private UILabel WaveMaxValue;

	private UILabel TimeLabelValue;

	private int prevTime;
}
