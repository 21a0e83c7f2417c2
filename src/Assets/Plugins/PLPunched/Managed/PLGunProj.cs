/*
 * A short-lived glowing shot. Its flare and light fade toward zero, it removes itself after two
 * seconds, and any collision removes it and spawns an explosion at its position.
 */
using UnityEngine;
public class PLGunProj : MonoBehaviour
{
	public LensFlare MyLensFlare;
	private float MaxLifetime = 2f;
	private float Lifetime;
	public GameObject Explosion;
	private void Start()
	{
	}
	private void Update()
	{
		Lifetime += Time.deltaTime;
		if (Lifetime > MaxLifetime)
		{
			Object.Destroy(base.gameObject);
		}
		MyLensFlare.brightness = Mathf.Lerp(MyLensFlare.brightness, 0f, Time.deltaTime);
		GetComponent<Light>().intensity = Mathf.Lerp(GetComponent<Light>().intensity, 0f, Time.deltaTime);
	}
	private void OnCollisionEnter(Collision collision)
	{
		Object.Destroy(base.gameObject);
		Object.Instantiate(Explosion, base.transform.position, base.transform.rotation);
	}
}
