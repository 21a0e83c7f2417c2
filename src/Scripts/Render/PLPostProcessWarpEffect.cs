/*
 * Drives a warp screen effect whose strength eases toward 1 while the player ship is in warp and
 * toward 0 otherwise. Update sets the strength. Each render then passes the far-plane frustum
 * corners, the ship's forward direction in world and screen space, and the strength to a material,
 * and blits through it.
 */
using UnityEngine;

public class PLPostProcessWarpEffect : PLPostEffectsBase
{
	[HideInInspector]
	public Camera MyCamera;

	public Shader fogShader;

	public Material fogMaterial;

	public float Strength;

	private Vector4[] CameraFrustumCorners = new Vector4[4];

	private void Start()
	{
		MyCamera = GetComponent<Camera>();
		MyCamera.depthTextureMode = DepthTextureMode.Depth;
	}

	private void Update()
	{
		if (PLEncounterManager.Instance != null && PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp)
		{
			// Lerp alone only approaches its target, so the extra 0.1 per second lets the strength
			// actually reach 1, or 0 in the other branch. Clamping then keeps it within 0..1.
			Strength = Mathf.Lerp(Strength, 1f, Time.deltaTime);
			Strength += Time.deltaTime * 0.1f;
		}
		else
		{
			Strength = Mathf.Lerp(Strength, 0f, Time.deltaTime * 2f);
			Strength -= Time.deltaTime * 0.1f;
		}
		Strength = Mathf.Clamp01(Strength);
	}

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (!CheckResources())
		{
			Graphics.Blit(source, destination);
			return;
		}
		Camera myCamera = MyCamera;
		Vector3[] frustumCorners = new Vector3[4];
		// The corners come back in camera space in the order bottom-left, top-left, top-right,
		// bottom-right. TransformVector turns them into world directions without adding the camera
		// position.
		myCamera.CalculateFrustumCorners(new Rect(0f, 0f, 1f, 1f), myCamera.farClipPlane, myCamera.stereoActiveEye, frustumCorners);
		frustumCorners[0] = base.transform.TransformVector(frustumCorners[0]);
		frustumCorners[1] = base.transform.TransformVector(frustumCorners[1]);
		frustumCorners[2] = base.transform.TransformVector(frustumCorners[2]);
		frustumCorners[3] = base.transform.TransformVector(frustumCorners[3]);
		Matrix4x4 identity = Matrix4x4.identity;
		// The rows are reordered to bottom-left, bottom-right, top-left, top-right.
		identity.SetRow(0, frustumCorners[0]);
		identity.SetRow(1, frustumCorners[3]);
		identity.SetRow(2, frustumCorners[1]);
		identity.SetRow(3, frustumCorners[2]);
		if (PLEncounterManager.Instance != null && PLEncounterManager.Instance.PlayerShip != null)
		{
			// A point 100000 units ahead of the ship gives where its heading lands on screen.
			// Dividing by the screen size turns pixel x and y into 0..1, and z keeps the depth
			// from the camera.
			Vector3 vector = MyCamera.WorldToScreenPoint(PLEncounterManager.Instance.PlayerShip.Exterior.transform.TransformPoint(Vector3.forward * 100000f));
			vector.x /= Screen.width;
			vector.y /= Screen.height;
			fogMaterial.SetVector("_ShipDir_ScreenCoord", vector);
		}
		fogMaterial.SetMatrix("_FrustumCorners", identity);
		fogMaterial.SetFloat("_Amt", Strength);
		if (PLEncounterManager.Instance != null && PLEncounterManager.Instance.PlayerShip != null)
		{
			fogMaterial.SetVector("_ShipWorldDir", PLEncounterManager.Instance.PlayerShip.Exterior.transform.forward);
		}
		else
		{
			// Without a ship, the world forward axis is used.
			fogMaterial.SetVector("_ShipWorldDir", Vector3.forward);
		}
		Graphics.Blit(source, destination, fogMaterial);
	}

	public override bool CheckResources()
	{
		CheckSupport(needDepth: false);
		fogMaterial = CreateMaterial(fogShader, fogMaterial);
		if (isSupported && fogMaterial != null)
		{
			return true;
		}
		return false;
	}
}
