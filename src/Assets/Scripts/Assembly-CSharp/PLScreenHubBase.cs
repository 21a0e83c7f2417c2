/*
 * Drives one hub of in-world UI screens. It keeps its render texture sized to the quality setting
 * and shows the screen root only when the local player is at this hub's ship, teleport location or
 * boardable object. It also toggles each screen's panel by whether any renderer shows it. A static
 * list of every hub gives each one a distinct vertical slot, so the UI roots do not overlap.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLScreenHubBase : MonoBehaviour
{
	public RenderTexture LoadedScreenRenderTexture;

	public UIRoot ScreenRoot;

	public UICamera ScreenCamera;

	public UIPanel ScreenRootPanel;

	public int ScreenNumber = 16;

	public List<PLUIScreen> AllScreens = new List<PLUIScreen>();

	/// <summary>
	/// Size the current render texture was built at. Update compares it against GetTargetRTSize to
	/// decide whether to rebuild.
	/// </summary>
	private int loadedRTSize = 2048;

	/// <summary>
	/// Shared by all hubs. A hub's index in this list sets its root's Y offset in LateUpdate.
	/// </summary>
	private static List<PLScreenHubBase> AllScreenHubs = new List<PLScreenHubBase>();

	public UITexture HorizontalMouseLine;

	public UITexture VerticalMouseLine;

	public UIPanel MousePanel;

	public PLShipInfo OptionalShipInfo;

	public PLBoardableSpaceObject OptionalBSO;

	public PLTeleportationLocationInstance OptionalTLI;

	public UIAtlas ScreenThemeAtlas;

	public Camera MyCamera;

	private void Start()
	{
		if (ScreenThemeAtlas == null)
		{
			ScreenThemeAtlas = PLGlobal.Instance.SquareThemeAtlas;
		}
		// After adding itself, the hub prunes entries that have become null, such as destroyed
		// hubs. The i-- keeps the loop from skipping the element that shifts into the removed
		// slot.
		AllScreenHubs.Add(this);
		for (int i = 0; i < AllScreenHubs.Count; i++)
		{
			if (AllScreenHubs[i] == null)
			{
				AllScreenHubs.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>
	/// Returns the live list itself, so callers see later additions and removals.
	/// </summary>
	public static List<PLScreenHubBase> GetAllScreenHubs()
	{
		return AllScreenHubs;
	}

	public void SaveTexture()
	{
		byte[] bytes = toTexture2D(LoadedScreenRenderTexture).EncodeToPNG();
		// Writes to a relative path, which resolves against the process's working directory and
		// overwrites any previous capture.
		System.IO.File.WriteAllBytes("ScreenTexture.png", bytes);
	}

	/// <summary>
	/// Copies pixels by making rTex the active render target and calling ReadPixels.
	/// RenderTexture.active is left pointing at rTex afterwards.
	/// </summary>
	private Texture2D toTexture2D(RenderTexture rTex)
	{
		Texture2D texture2D = new Texture2D(rTex.width, rTex.height, TextureFormat.RGB24, false);
		RenderTexture.active = rTex;
		texture2D.ReadPixels(new Rect(0f, 0f, rTex.width, rTex.height), 0, 0);
		texture2D.Apply();
		UnityEngine.Object.Destroy(texture2D);
		return texture2D;
	}

	private void OnDestroy()
	{
		// Releases the GPU memory and drops the reference. The UI root is destroyed separately
		// because it is its own game object.
		if (LoadedScreenRenderTexture != null)
		{
			LoadedScreenRenderTexture.Release();
			LoadedScreenRenderTexture.DiscardContents();
			LoadedScreenRenderTexture = null;
		}
		if (ScreenRoot != null)
		{
			UnityEngine.Object.Destroy(ScreenRoot.gameObject);
			ScreenRoot = null;
		}
	}

	private void OnDisable()
	{
		// The mouse-line objects follow this hub's enabled state, but only when both lines are
		// assigned.
		if (HorizontalMouseLine != null && VerticalMouseLine != null)
		{
			if (HorizontalMouseLine.gameObject.activeSelf)
			{
				HorizontalMouseLine.gameObject.SetActive(false);
			}
			if (VerticalMouseLine.gameObject.activeSelf)
			{
				VerticalMouseLine.gameObject.SetActive(false);
			}
		}
	}

	private void OnEnable()
	{
		if (HorizontalMouseLine != null && VerticalMouseLine != null)
		{
			if (!HorizontalMouseLine.gameObject.activeSelf)
			{
				HorizontalMouseLine.gameObject.SetActive(true);
			}
			if (!VerticalMouseLine.gameObject.activeSelf)
			{
				VerticalMouseLine.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Lets the creator of the texture record its size, so Update does not rebuild a texture that
	/// already matches.
	/// </summary>
	public void SetLoadedRTSize(int size)
	{
		loadedRTSize = size;
	}

	/// <summary>
	/// QualityLevel 0 maps to 1024, 3 or above maps to 4096, and anything else, including negative
	/// values, stays at 2048.
	/// </summary>
	public int GetTargetRTSize()
	{
		int result = 2048;
		int stringValueAsInt = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel");
		if (stringValueAsInt == 0)
		{
			result = 1024;
		}
		else if (stringValueAsInt >= 3)
		{
			result = 4096;
		}
		return result;
	}

	private void Update()
	{
		int targetRTSize = GetTargetRTSize();
		// The texture is rebuilt only if one already exists. For example, raising quality from 1
		// to 3 swaps a 2048 texture for a new square 4096 texture without mipmaps.
		if (LoadedScreenRenderTexture != null && targetRTSize != loadedRTSize)
		{
			loadedRTSize = targetRTSize;
			LoadedScreenRenderTexture.Release();
			LoadedScreenRenderTexture.DiscardContents();
			LoadedScreenRenderTexture = null;
			LoadedScreenRenderTexture = new RenderTexture(targetRTSize, targetRTSize, 0);
			LoadedScreenRenderTexture.useMipMap = false;
		}
		// Ships of faction 5 hide the mouse lines by zeroing their alpha. The alpha checks avoid
		// reassigning the colour every frame.
		if (OptionalShipInfo != null && OptionalShipInfo.FactionID == 5 && VerticalMouseLine != null && HorizontalMouseLine != null)
		{
			if (VerticalMouseLine.color.a != 0f)
			{
				VerticalMouseLine.color = new Color(0f, 0f, 0f, 0f);
			}
			if (HorizontalMouseLine.color.a != 0f)
			{
				HorizontalMouseLine.color = new Color(0f, 0f, 0f, 0f);
			}
		}
		// Saving requires the player ship, an internal build and an F2 press. Any other case
		// returns here.
		if (!(OptionalShipInfo != null) || !OptionalShipInfo.GetIsPlayerShip() || !PLNetworkManager.Instance.IsInternalBuild || !Input.GetKeyDown(KeyCode.F2))
		{
			return;
		}
		SaveTexture();
	}

	private void LateUpdate()
	{
		// Visible when the local player's current teleport location is this hub's TLI, belongs to
		// its ship or to its boardable object, or when the hub's ship is the academy ship.
		bool flag = false;
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI != null)
		{
			if (OptionalShipInfo == PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI.MyShipInfo)
			{
				flag = true;
			}
			if (OptionalShipInfo != null && OptionalShipInfo.ShipTypeID == EShipType.E_ACADEMY)
			{
				flag = true;
			}
			if (OptionalTLI == PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI)
			{
				flag = true;
			}
			if (OptionalBSO != null && OptionalBSO == PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI.MyBSO)
			{
				flag = true;
			}
		}
		// An open starmap overrides all of the above and hides the hub.
		if (PLStarmap.Instance.IsActive)
		{
			flag = false;
		}
		if (ScreenRoot != null)
		{
			PLGlobal.SafeGameObjectSetActive(ScreenRoot.gameObject, flag);
			int num = AllScreenHubs.IndexOf(this);
			// Each hub sits 1024 units above the previous one; for example, index 2 puts the root
			// at Y 2048.
			Vector3 vector = new Vector3(0f, num * 1024f, 0f);
			if (ScreenRoot.transform.position != vector)
			{
				ScreenRoot.transform.position = vector;
			}
		}
		foreach (PLUIScreen allScreen in AllScreens)
		{
			// A screen is checked on a frame only when Random.Range(0, 8) returns 0, about one
			// frame in eight, which spreads the cost. Cloned screens are not handled here because
			// their state is folded into their source screen below.
			if (!(allScreen != null) || allScreen.IsClonedScreen || Random.Range(0, 8) != 0)
			{
				continue;
			}
			bool flag2 = allScreen.MyRenderer != null && allScreen.MyRenderer.enabled;
			{
				foreach (PLUIScreen allClonedScreen in PLClonedScreen.AllClonedScreens)
				{
					// The panel stays active if the screen's own renderer is enabled or if any
					// enabled clone on this hub targets the same screen ID.
					if (allClonedScreen != null && allClonedScreen != allScreen && allClonedScreen.MyScreenHubBase == this && allClonedScreen.IsClonedScreen && allClonedScreen.GetTargetScreenID() == allScreen.GetTargetScreenID())
					{
						flag2 |= allClonedScreen.MyRenderer != null && allClonedScreen.MyRenderer.enabled;
					}
				}
				if (allScreen.MyRootPanel != null)
				{
					if (allScreen.MyRootPanel.gameObject.activeSelf != flag2)
					{
						allScreen.MyRootPanel.gameObject.SetActive(flag2);
					}
				}
				else
				{
					Debug.Log("screen.MyRootPanel is NULL!");
				}
			}
		}
	}
}
