/*
 * Navigation ship system. Its Start finds the network manager and builds a table of faction
 * colours.
 */
using UnityEngine;

public class PLNavigationSystem : PLMainSystem
{
	public RenderTexture GalaxyTexture;

	private bool HasDrawnGalaxy;

	private Color[] FactionColors;

	public Texture2D WhitePixel;

	public Texture2D BlackPixel;

	public Texture2D CursorTexture;

	private PLNetworkManager networkManager;

	protected override void Start()
	{
		base.Start();
		// Needs a scene object named PLNetworkManager. GameObject.Find returns null without one,
		// and GetComponent on null then throws.
		networkManager = GameObject.Find("PLNetworkManager").GetComponent<PLNetworkManager>();
		// Twelve RGBA entries with components from 0 to 1, indexed by faction number.
		FactionColors = new Color[12];
		FactionColors[0] = new Color(1f, 0f, 0f, 1f);
		FactionColors[1] = new Color(1f, 1f, 0f, 1f);
		FactionColors[2] = new Color(1f, 0f, 1f, 1f);
		FactionColors[3] = new Color(1f, 1f, 0f, 1f);
		FactionColors[4] = new Color(0f, 0f, 1f, 1f);
		FactionColors[5] = new Color(0f, 1f, 1f, 1f);
		FactionColors[6] = new Color(0f, 0.5f, 0.5f, 1f);
		FactionColors[7] = new Color(0f, 1f, 0f, 1f);
		FactionColors[8] = new Color(0f, 1f, 0.5f, 1f);
		FactionColors[9] = new Color(0.5f, 1f, 0f, 1f);
		FactionColors[10] = new Color(1f, 1f, 1f, 1f);
		FactionColors[11] = new Color(1f, 0f, 0.5f, 1f);
	}
}
