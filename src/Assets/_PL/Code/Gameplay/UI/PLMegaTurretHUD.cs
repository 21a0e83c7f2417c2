using UnityEngine;

public class PLMegaTurretHUD : PLTurretHUD
{
	/// <summary>
	/// Adds nothing beyond PLTurretHUD's own OnGUI.
	/// </summary>
	protected override void OnGUI()
	{
		base.OnGUI();
	}

	private void DrawLargeCircle(PLMegaTurret megaTurret, float alpha, float opacity)
	{
		// The large circle shrinks as alpha rises, from 805 px at alpha 0 to 5 px at alpha 1, and
		// is always centred on screen.
		float num = (1f - alpha) * 800f + 5f;
		Color color = new Color(1f, 1f, 1f, opacity);
		Graphics.DrawTexture(new Rect((float)Screen.width * 0.5f - num * 0.5f, (float)Screen.height * 0.5f - num * 0.5f, num, num), PLGlobal.Instance.MainTurret_LargeCircleTexture, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, color);
	}

	private void DrawSmallCircle(PLMegaTurret megaTurret, float alpha, float opacity)
	{
		// The small circle grows from 150 px at alpha 0 to 500 px at alpha 1.
		float num = alpha * 350f + 150f;
		Color color = new Color(1f, 1f, 1f, opacity);
		Graphics.DrawTexture(new Rect((float)Screen.width * 0.5f - num * 0.5f, (float)Screen.height * 0.5f - num * 0.5f, num, num), PLGlobal.Instance.MainTurret_SmallCircleTexture, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, color);
	}
}
