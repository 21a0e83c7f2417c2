/*
 * Fades the logo in over 2 seconds along (t/2)^6; at 1 second alpha is 0.5^6 ≈ 0.016.
 */
using UnityEngine;

public class PLIntroLogo : MonoBehaviour
{
	private float timeAlive;

	public UISprite MySprite;

	private void Update()
	{
		timeAlive += Time.deltaTime;
		MySprite.alpha = Mathf.Pow(Mathf.Clamp01(timeAlive * 0.5f), 6f);
		MySprite.color = Color.Lerp(new Color(0f, 0f, 0f, 0f), Color.white, MySprite.alpha);
	}
}
