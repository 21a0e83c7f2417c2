/*
 * Drives part of the in-game HUD: it holds widget sets for ship entries, indicator arrows, status
 * effects, control hints and subtitles, plus cached format strings, a hide flag, a warp-skip
 * action and chat rendering. Chat text goes from the network manager's console lines through
 * HandleChat, which builds a rich-text string and a plain shadow string with ColoredMsg.
 * HandleChat rebuilds these at most once a second, unless the player is typing or the text is
 * marked dirty. MouseOverChat and HandleChat share LastChatLabelChangedTime, which drives an
 * 8-second fade-out. MouseClickChat sets the typing flag, which keeps chat fully visible and makes
 * it rebuild on every call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pathfinding.Util;
using UnityEngine;
using UnityEngine.UI;

public partial class PLInGameUI : MonoBehaviour
{
	public class DisplayShipRightInfo
	{
		public PLSpaceTarget SpaceTarget;

		public PLShipInfoBase Ship;

		public bool NameLabel_Initialized;

		public GameObject Root;

		public Text NameLabel;

		public Text TitleLabel;

		public Image ShldBar;

		public RectTransform ShldBar_Rect;

		public Image ShldBarSlow;

		public RectTransform ShldBarSlow_Rect;

		public Image HullBar;

		public RectTransform HullBar_Rect;

		public Image HullBarSlow;

		public RectTransform HullBarSlow_Rect;

		public Image ShldCap;

		public RectTransform ShldCap_Rect;

		public Image HullCap;

		public RectTransform HullCap_Rect;

		public Image AlertTexture;

		public RectTransform AlertTexture_Rect;

		public Image BGTexture;

		public RectTransform BGTexture_Rect;

		public RawImage LockIcon;

		public RectTransform LockIcon_Rect;

		public Image QTShld;

		public bool ShouldDelete;

		public float TimeWithoutDetection;

		public float Scale = 1f;

		public PLCachedFormatString<char, string> cNameLabel = new PLCachedFormatString<char, string>();
	}

	private class ShipIndicatorArrow
	{
		public Transform RotationRoot;

		public Image ArrowTexture;

		public Text Label;

		public PLShipInfoBase Ship;

		public PLSpaceLevelObjective Objective;

		public float SmoothedAngle;
	}

	private class PawnStatusEffectUIElement
	{
		public PawnStatusEffect PSE;

		public GameObject Root;

		public Text StatusName;

		public Text Timer;

		public Image Fill;

		public Image BG;

		public int LastActivationFrame;

		public bool FromTeammate;
	}

	private class ControlsLine
	{
		public GameObject Root;

		public Text Label;

		public PLVisualInputLabel VIS;

		public string InputAction;

		public string Desc;

		/// <summary>
		/// Starts at -1 so it matches no real frame count until a frame is recorded.
		/// </summary>
		public int LastProcessedFrame = -1;
	}

	private class SubtitleDisplay
	{
		public PLCameraSystem.SubtitleLine Line;

		public GameObject Root;

		public Text Text;
	}

	private int CurrentVersionLabel_LastDisplayedCrewLevel = -1;

	private List<PLPlayer> relevantPlayersForCrewStatus = new List<PLPlayer>();

	private float SlowCredits = -1f;

	private int CachedCredits = -1;

	private bool CreditsValueForceUpdate = true;

	private float SlowBiscuits = -1f;

	private int CachedBiscuits = -1;

	private bool BiscuitsValueForceUpdate = true;

	private Dictionary<int, PLShipInfoBase> BossTitle_AlreadyShownShips = new Dictionary<int, PLShipInfoBase>();

	public float LastSuccessfulProcessedScrapTime = float.MinValue;

	public List<CrewWarningTimingInfo> CrewWarning_TimingInfos = new List<CrewWarningTimingInfo>();

	private int LastDisplayedCaptainsOrdersID = -1;

	private Vector2 bonusHPMax_Pivot_Positive = new Vector2(0f, 0.5f);

	private Vector2 bonusHPMax_Pivot_Negative = new Vector2(1f, 0.5f);

	public List<NotificationDisplay> NotificationDisplays = new List<NotificationDisplay>();

	private List<ShipIndicatorArrow> CurrentShipIndicatorArrows = new List<ShipIndicatorArrow>();

	private PLCachedFormatString<int, int> ActiveItemAmmo_CachedString = new PLCachedFormatString<int, int>("{0}/{1}");

	/// <summary>
	/// Chat strings from the last rebuild are kept here so that frames which skip the rebuild still
	/// compare against the latest text.
	/// </summary>
	private string shadowLines = "";

	private string regularLines = "";

	public List<DisplayShipRightInfo> AllDisplayRightShipRightInfos = new List<DisplayShipRightInfo>();

	private List<PawnStatusEffectUIElement> DisplayedPawnStatusEffectUIElements = new List<PawnStatusEffectUIElement>();

	private List<ShipIndicatorArrow> SIAsToDelete = new List<ShipIndicatorArrow>();

	private PLCachedFormatString<string> cSkipWarpLabel = new PLCachedFormatString<string>("Press [{0}] to skip warp", "");

	private PLCachedFormatString<int, string, string> cCurrentVersionLabel = new PLCachedFormatString<int, string, string>("Lvl {0}  {1}  {2}");

	private PLCachedFormatString<int, int> cHealthValueLabel = new PLCachedFormatString<int, int>("{0}/{1}", int.MinValue, int.MinValue);

	private PLCachedFormatString<int> cO2ValueLabel = new PLCachedFormatString<int>("{0}%", int.MinValue);

	private PLCachedFormatString<int> cPilotingSpeed = new PLCachedFormatString<int>("{0} m/s", -1);

	private Dictionary<string, ControlsLine> AllControlLines = new Dictionary<string, ControlsLine>();

	private List<ControlsLine> DeletedLines = new List<ControlsLine>();

	private List<SubtitleDisplay> AllSubtitleDisplays = new List<SubtitleDisplay>();

	/// <summary>
	/// Reports hidden when the flag is set, when there is no camera system, when a cutscene
	/// controls the camera or when a video plays; the setter only writes the flag, so reading can
	/// still give true right after setting false.
	/// </summary>
	public bool UIIsHidden
	{
		get
		{
			if (uIIsHidden)
			{
				return true;
			}
			if (PLCameraSystem.Instance == null)
			{
				return true;
			}
			if (PLCameraSystem.Instance.IsCameraControlledByCutscene())
			{
				return true;
			}
			if (PLCameraSystem.Instance.IsVideoPlayer_Playing())
			{
				return true;
			}
			return false;
		}
		set
		{
			uIIsHidden = value;
		}
	}

	public void WarpSkipButtonClicked()
	{
		// Only the master client acts, and only once every player has loaded and a player ship
		// exists.
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayer != null && PhotonNetwork.isMasterClient && PLServer.Instance != null && PLServer.Instance.AllPlayersLoaded() && PLEncounterManager.Instance.PlayerShip != null)
		{
			// Both times are widened to long before subtracting, so the difference can go negative
			// without wrapping, and Abs turns it into elapsed time; for example, 20000 minus 11000
			// gives 9000.
			float num = Mathf.Abs((float)((long)PLServer.Instance.GetEstimatedServerMs() - (long)PLEncounterManager.Instance.PlayerShip.LastBeginWarpServerTime));
			// A skip needs more than 8000 ms since the warp began, as in 9000 > 8000, and is never
			// offered for TOPSEC or LCWBATTLE target sectors.
			if (num > 8000f && PLServer.GetTargetWarpSector().VisualIndication != ESectorVisualIndication.TOPSEC && PLServer.GetTargetWarpSector().VisualIndication != ESectorVisualIndication.LCWBATTLE)
			{
				// Sent to all clients so that every copy of the ship runs SkipWarp.
				PLEncounterManager.Instance.PlayerShip.photonView.RPC("SkipWarp", PhotonTargets.All);
			}
		}
	}

	public static string ColoredMsg(string inMsg, bool isShadow, float alpha)
	{
		// Only the first opening and closing markers are located, and both must be present for any
		// change.
		int num = inMsg.IndexOf("[&%~[C");
		int num2 = inMsg.IndexOf(" ]&%~]");
		string text = inMsg;
		if (num != -1 && num2 != -1)
		{
			// num3 is the first character after the six-character opening marker; in "[&%~[C2 Bob
			// ]&%~]" it is '2', which gives num4 = 2 and removes "2 ", leaving "[&%~[CBob ]&%~]".
			int num3 = num + 6;
			// Subtracting 48 ('0') turns a digit character into its value; a value outside 0–4
			// removes three characters instead of two, and that value is still passed on as the
			// colour ID.
			int num4 = inMsg[num3] - 48;
			if (num4 > 4 || num4 < 0)
			{
				text = text.Remove(num3, 3);
			}
			else
			{
				text = text.Remove(num3, 2);
			}
			// Replace acts on every marker in the text, so all marked spans get the colour from
			// the first marker's digit; shadow copies drop the markers and show plain text.
			if (!isShadow)
			{
				text = text.Replace("[&%~[C", "<color=#" + PLPlayer.GetClassHexColorFromID(num4, alpha) + ">");
				text = text.Replace(" ]&%~]", " </color>");
			}
			else
			{
				text = text.Replace("[&%~[C", "");
				text = text.Replace(" ]&%~]", "");
			}
		}
		return text;
	}

	public void MouseOverChat()
	{
		// Resets the fade timer so that hovering brings the chat back to full opacity.
		LastChatLabelChangedTime = Time.time;
	}

	public void MouseClickChat()
	{
		// Typing mode keeps the chat opaque and forces a rebuild every call, so the "Say:" line
		// tracks input.
		PLNetworkManager.Instance.IsTyping = true;
	}

	private void HandleChat()
	{
		// History length is lines option × 5 + 10; for example, a setting of 2 shows at most 20
		// lines, and this value is not clamped.
		int num = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ChatNumLines") * 5 + 10;
		// Width is 500 plus 50 per step, with the option clamped to −2..5, giving 400 to 750; for
		// example, 3 gives 650.
		float num2 = 500f + (float)Mathf.Clamp(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ChatScreenWidth"), -2, 5) * 50f;
		// Font size is 12 plus the option clamped to −2..14, so 10 to 26, and it is applied
		// equally to all three labels.
		ChatLabel.fontSize = 12 + Mathf.Clamp(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ChatFontSize"), -2, 14);
		ChatShadowLabel.fontSize = 12 + Mathf.Clamp(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ChatFontSize"), -2, 14);
		ChatShadow2Label.fontSize = 12 + Mathf.Clamp(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("ChatFontSize"), -2, 14);
		ChatLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, num2);
		ChatShadowLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, num2);
		ChatShadow2Label.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, num2);
		// Rebuilding is throttled to once per second unless typing or ForceChatTextAsDirty asks
		// for it now; the dirty flag is cleared once it is used.
		if (Time.time - LastUpdateChatStringsTime > 1f || PLNetworkManager.Instance.IsTyping || ForceChatTextAsDirty)
		{
			LastUpdateChatStringsTime = Time.time;
			ForceChatTextAsDirty = false;
			StringBuilder stringBuilder = new StringBuilder(null, 500);
			StringBuilder stringBuilder2 = new StringBuilder(null, 500);
			bool flag = true;
			// Walks from index min(count, limit) − 1 down to 0, so entry 0 ends up on the bottom
			// line.
			for (int num3 = Mathf.Min(PLNetworkManager.Instance.ConsoleText.Count, num) - 1; num3 >= 0; num3--)
			{
				// Newlines go only between entries, never before the first one.
				if (!flag)
				{
					stringBuilder2.Append(Environment.NewLine);
					stringBuilder.Append(Environment.NewLine);
				}
				string formattedResultFromInputString = PLReadableStringManager.Instance.GetFormattedResultFromInputString(PLNetworkManager.Instance.ConsoleText[num3]);
				stringBuilder2.Append(ColoredMsg(formattedResultFromInputString, isShadow: true, 1f));
				stringBuilder.Append(ColoredMsg(formattedResultFromInputString, isShadow: false, 1f));
				flag = false;
			}
			// Two newlines always end the history, so the prompt, when shown, sits one blank line
			// below it.
			stringBuilder2.Append(Environment.NewLine);
			stringBuilder.Append(Environment.NewLine);
			stringBuilder2.Append(Environment.NewLine);
			stringBuilder.Append(Environment.NewLine);
			if (PLNetworkManager.Instance.IsTyping)
			{
				stringBuilder2.Append(PLLocalize.Localize("Say: "));
				stringBuilder2.Append(PLNetworkManager.Instance.CurrentChatText);
				stringBuilder.Append(PLLocalize.Localize("Say: "));
				stringBuilder.Append(PLNetworkManager.Instance.CurrentChatText);
				// The caret is added on every other rebuild, and only to the coloured label;
				// because typing rebuilds each call, it blinks from call to call.
				if (evenChatString)
				{
					stringBuilder.Append("|");
				}
				evenChatString = !evenChatString;
			}
			shadowLines = stringBuilder2.ToString();
			regularLines = stringBuilder.ToString();
		}
		// Labels are written and the fade timer is reset only when the text differs, so unchanged
		// chat keeps fading.
		if (regularLines.GetHashCode() != ChatLabel.text.GetHashCode())
		{
			LastChatLabelChangedTime = Time.time;
			ChatLabel.text = regularLines;
			ChatShadowLabel.text = shadowLines;
			ChatShadow2Label.text = shadowLines;
		}
		float num4 = 1f;
		// The target opacity drops to 0 after 8 seconds without a text change, unless typing.
		if (!PLNetworkManager.Instance.IsTyping && Time.time - LastChatLabelChangedTime > 8f)
		{
			num4 = 0f;
		}
		// Opacity eases toward the target, and the shadow eases faster (rate 5 against 3); the
		// second shadow copies the first shadow's opacity each call.
		ChatLabel.canvasRenderer.SetAlpha(Mathf.Lerp(ChatLabel.canvasRenderer.GetAlpha(), num4, Time.deltaTime * 3f));
		ChatShadowLabel.canvasRenderer.SetAlpha(Mathf.Lerp(ChatShadowLabel.canvasRenderer.GetAlpha(), num4, Time.deltaTime * 5f));
		ChatShadow2Label.canvasRenderer.SetAlpha(ChatShadowLabel.canvasRenderer.GetAlpha());
	}
}
