/*
 * Plays a one-shot UI effect. Over Lifetime seconds it sets the image's alpha and uniform scale
 * from two curves, then destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLBasicUIAnimatedScaleAlpha : MonoBehaviour
{
	public AnimationCurve AlphaOverTime;

	public AnimationCurve ScaleOverTime;

	public Color Color;

	public float Lifetime = 2f;

	private float TimeAlive;

	private Image m_Image;

	private void Start()
	{
		m_Image = GetComponent<Image>();
	}

	private void Update()
	{
		TimeAlive += Time.deltaTime;
		// For example, with Lifetime 2 and 0.5 s alive, both curves are sampled at 0.25. The clamp
		// holds the last frame at 1.
		float time = Mathf.Clamp01(TimeAlive / Lifetime);
		m_Image.color = PLInGameUI.FromAlpha(Color, AlphaOverTime.Evaluate(time));
		base.transform.localScale = Vector3.one * ScaleOverTime.Evaluate(time);
		if (TimeAlive > Lifetime)
		{
			Object.Destroy(base.gameObject);
		}
	}
}
