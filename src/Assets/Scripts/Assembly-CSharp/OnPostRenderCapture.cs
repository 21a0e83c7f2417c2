/*
 * Holds camera, fog and render-texture settings; Start finds the PLNetworkManager component by
 * object name, collects objects tagged Screen and loads the Stars07 cubemap from Resources.
 */
using UnityEngine;

public class OnPostRenderCapture : MonoBehaviour
{
	public PLNetworkManager networkManager;

	public RenderTexture ShipNameRenderTexture;

	public Material fogMat;

	private GameObject[] AllScreens;

	private float CAMERA_NEAR = 0.5f;

	private float CAMERA_FAR = 50f;

	private float CAMERA_FOV = 60f;

	private float CAMERA_ASPECT_RATIO = 1.333333f;

	private Cubemap CubeTex;

	private float startDistance = 1f;

	private float globalDensity = 120f;

	private float heightScale = 1E+08f;

	private float height = 1E+08f;

	public Color globalFogColor = Color.grey;

	private PLGame MyGame;

	public int Level;

	private void Start()
	{
		networkManager = GameObject.Find("PLNetworkManager").GetComponent<PLNetworkManager>();
		AllScreens = GameObject.FindGameObjectsWithTag("Screen");
		// The explicit cast throws if the resource exists but isn't a Cubemap.
		CubeTex = (Cubemap)Resources.Load("Stars07");
	}
}
