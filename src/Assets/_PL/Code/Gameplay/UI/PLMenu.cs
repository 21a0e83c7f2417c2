/*
 * Base class for main-menu panels, holding per-frame input state and the centred border layout.
 * Start must run first to set MainMenu. Update samples the select button, lifetime and an
 * IMGUI-space mouse position each frame. Draw dims the screen, sizes BorderRect from screen
 * fractions clamped to min and max pixels, and draws the frame and uppercase title. Subclasses
 * override Draw and the other virtual hooks.
 */
using UnityEngine;

public class PLMenu
{
	protected PLMainMenu MainMenu;

	protected string MenuTitle = "";

	protected float borderMargin = 15f;

	public bool mouseUpThisFrame;

	public bool mouseDownHoldThisFrame;

	protected float borderWidth = 0.9f;

	protected float borderHeight = 0.9f;

	protected float borderMinWidth = 500f;

	protected float borderMinHeight = 500f;

	protected float borderMaxWidth = 1500f;

	protected float borderMaxHeight = 1100f;

	public Vector2 MousePosition;

	protected float width;

	protected float height;

	protected Rect BorderRect;

	protected bool userCanClose = true;

	protected float lifetime;

	/// <summary>
	/// Seconds; it is compared with lifetime.
	/// </summary>
	protected float inputDelay = 0.25f;

	protected bool m_InputEnabled;

	protected Color bgColor = new Color(0f, 0f, 0f, 0.975f);

	protected bool fullScreenDark = true;

	protected Vector2 PosOffset = Vector2.zero;

	public virtual void Start(PLMainMenu inMainMenu)
	{
		MainMenu = inMainMenu;
	}

	public virtual void OnSetupPositionVR()
	{
	}

	/// <summary>
	/// The base allows every close request.
	/// </summary>
	public virtual bool AttemptCloseMenu()
	{
		return true;
	}

	public bool UserCanClose()
	{
		return userCanClose;
	}

	public virtual void OnEnter()
	{
	}

	public virtual void OnApplicationFocus(bool hasFocus)
	{
	}

	public virtual void Update()
	{
		mouseUpThisFrame = PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.select);
		mouseDownHoldThisFrame = PLInput.Instance.GetButton(PLInputBase.EInputActionName.select);
		lifetime += Time.deltaTime;
		// Input.mousePosition has its origin at the bottom-left, so y is flipped to match IMGUI's
		// top-left origin.
		MousePosition = new Vector2(Input.mousePosition.x, (float)Screen.height - Input.mousePosition.y);
	}

	public virtual void Draw(bool inputEnabled = true)
	{
		m_InputEnabled = inputEnabled;
		if (fullScreenDark)
		{
			GUI.color = new Color(0f, 0f, 0f, 0.75f);
			GUI.Box(new Rect(0f, 0f, Screen.width, Screen.height), "", PLGlobal.Instance.guiStyleMenuBG);
			GUI.color = new Color(1f, 1f, 1f, 1f);
		}
		// On a 1920x1080 screen with the defaults, 1920*0.9 = 1728 is clamped to 1500 wide, and
		// 1080*0.9 = 972 stays as the height.
		width = Mathf.Clamp((float)Screen.width * borderWidth, borderMinWidth, borderMaxWidth);
		height = Mathf.Clamp((float)Screen.height * borderHeight, borderMinHeight, borderMaxHeight);
		// The rect is centred on screen and then shifted by PosOffset.
		BorderRect = new Rect((float)Screen.width * 0.5f - width * 0.5f + PosOffset.x, (float)Screen.height * 0.5f - height * 0.5f + PosOffset.y, width, height);
		float num = 2f;
		GUI.color = Color.white;
		// A white box grown by 2 px on each side, with a black box drawn over it, leaves a 2 px
		// white outline.
		GUI.Box(new Rect(BorderRect.x - num, BorderRect.y - num, BorderRect.width + num * 2f, BorderRect.height + num * 2f), "", PLGlobal.Instance.guiStyleMenuBG);
		GUI.color = new Color(1f, 1f, 1f, 1f);
		GUI.color = Color.black;
		GUI.Box(BorderRect, "", PLGlobal.Instance.guiStyleMenuBG);
		GUI.color = new Color(1f, 1f, 1f, 1f);
		DrawHeader();
	}

	protected void DrawHeader()
	{
		GUI.Label(new Rect(BorderRect.x + borderMargin, BorderRect.y + borderMargin, BorderRect.width - borderMargin * 2f, BorderRect.height - borderMargin * 2f), MenuTitle.ToUpper(), PLGlobal.Instance.guiStyleMenuHeader);
	}

	public virtual void OnClose()
	{
	}
}
