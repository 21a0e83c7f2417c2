/*
 * Shows which control triggers a named input action, as either a controller glyph image or a
 * key-name text, placed to the left of a target Text label. Each frame, Update builds the two
 * child display objects once a target label and action name exist. It then asks Steam Input for
 * the action's first origin, trying digital before analog and the standard action set before the
 * piloting layer. When the name, controller handle, action set handle, gamepad mode or found
 * origin changes, it refreshes the text, positions and glyph. Glyph textures are loaded from the
 * file path Steam reports and cached in a static dictionary shared by every instance.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
public class PLVisualInputLabel : MonoBehaviour
{
	/// <summary>
	/// Starts true so the first refresh runs as soon as the image object exists, even if no Steam
	/// value has changed yet.
	/// </summary>
	private bool m_InputActionNameChanged = true;
	private string m_InputActionName;
	/// <summary>
	/// Shared by all labels and keyed by origin; a null value records that the glyph file was
	/// missing, so that origin is neither read nor checked again.
	/// </summary>
	private static Dictionary<Steamworks.EInputActionOrigin, Texture2D> LoadedInputTextures = new Dictionary<Steamworks.EInputActionOrigin, Texture2D>();
	/// <summary>
	/// Receives up to eight origins from each Steam query; only the first element is ever
	/// displayed.
	/// </summary>
	private Steamworks.EInputActionOrigin[] originBuffer = new Steamworks.EInputActionOrigin[8];
	/// <summary>
	/// Together with the next two fields, a snapshot taken at the last refresh; a difference from
	/// the live value in any one forces a refresh.
	/// </summary>
	private ulong cached_Controller_InputHandle;
	private ulong cached_StandardActionSetHandle_InputActionSetHandle;
	private bool cached_InGamepadMode;
	private Text m_TargetLabel;
	private RawImage InputActionImage;
	private Text InputActionLabel;
	/// <summary>
	/// Kept across frames, so the last origin found stays shown until a query returns a different
	/// one.
	/// </summary>
	private Steamworks.EInputActionOrigin CurrentlyDisplayedOrigin;
	public string InputActionName
	{
		get
		{
			return this.m_InputActionName;
		}
		set
		{
			// Only an actual change sets the flag, so assigning the same name every frame causes
			// no refresh.
			if (this.m_InputActionName != value)
			{
				this.m_InputActionName = value;
				this.m_InputActionNameChanged = true;
			}
		}
	}
	public Text TargetLabel
	{
		get
		{
			return this.m_TargetLabel;
		}
		set
		{
			this.m_TargetLabel = value;
		}
	}
	private void Update()
	{
		// The children are sized from the target label's preferred height: the glyph is a square
		// at 95% of it (height 20 gives 19×19). The text box is 60 times the height on each axis
		// (1200×1200) and is centred, so the text never wraps.
		if (this.InputActionImage == null && this.TargetLabel != null && !string.IsNullOrEmpty(this.m_InputActionName))
		{
			GameObject gameObject = new GameObject("InputImage");
			gameObject.transform.SetParent(base.transform, false);
			this.InputActionImage = gameObject.AddComponent<RawImage>();
			float preferredHeight = this.TargetLabel.preferredHeight;
			this.InputActionImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, preferredHeight * 0.95f);
			this.InputActionImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, preferredHeight * 0.95f);
			this.InputActionImage.raycastTarget = false;
			this.InputActionImage.enabled = false;
			GameObject gameObject2 = new GameObject("InputLabel");
			gameObject2.transform.SetParent(base.transform, false);
			this.InputActionLabel = gameObject2.AddComponent<Text>();
			this.InputActionLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, preferredHeight * 60f);
			this.InputActionLabel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, preferredHeight * 60f);
			this.InputActionLabel.raycastTarget = false;
			this.InputActionLabel.enabled = false;
			this.InputActionLabel.font = this.TargetLabel.font;
			// Multiplying a Unity Color scales all four channels, so the key text is both darker
			// and 20% more transparent than the target label.
			this.InputActionLabel.color = this.TargetLabel.color * 0.8f;
			this.InputActionLabel.fontSize = this.TargetLabel.fontSize;
			this.InputActionLabel.alignment = TextAnchor.MiddleCenter;
		}
		// Collects every reason for a refresh this frame; the origin queries below can also set
		// it.
		bool flag = false;
		flag |= (PLInput.Instance.CurrentSteamInputControllerHandle.m_InputHandle != this.cached_Controller_InputHandle);
		flag |= (PLInput.Instance.SteamInputStandardActionSetHandle.m_InputActionSetHandle != this.cached_StandardActionSetHandle_InputActionSetHandle);
		flag |= (PLInput.Instance.InGamepadMode != this.cached_InGamepadMode);
		// Origins are only looked up once Steam Input is initialised and a name is set; otherwise
		// the origin from earlier frames stays as it is.
		if (PLInput.Instance.HasInitSteamInput && this.m_InputActionName != null)
		{
			// The digital lookup tries the standard action set first and the piloting layer only
			// when that returns no origins.
			if (Steamworks.SteamInput.GetDigitalActionOrigins(PLInput.Instance.CurrentSteamInputControllerHandle, PLInput.Instance.SteamInputStandardActionSetHandle, PLInput.Instance.GetDigitalActionHandle(this.m_InputActionName), this.originBuffer) > 0)
			{
				Steamworks.EInputActionOrigin eInputActionOrigin = this.originBuffer[0];
				if (eInputActionOrigin != this.CurrentlyDisplayedOrigin)
				{
					this.CurrentlyDisplayedOrigin = eInputActionOrigin;
					flag = true;
				}
			}
			else if (Steamworks.SteamInput.GetDigitalActionOrigins(PLInput.Instance.CurrentSteamInputControllerHandle, PLInput.Instance.SteamInput_Piloting_ActionSetLayerHandle, PLInput.Instance.GetDigitalActionHandle(this.m_InputActionName), this.originBuffer) > 0)
			{
				Steamworks.EInputActionOrigin eInputActionOrigin2 = this.originBuffer[0];
				if (eInputActionOrigin2 != this.CurrentlyDisplayedOrigin)
				{
					this.CurrentlyDisplayedOrigin = eInputActionOrigin2;
					flag = true;
				}
			}
			// The analog lookups run only while no origin is known, so a digital binding always
			// wins over an analog one for the same name.
			if (this.CurrentlyDisplayedOrigin == Steamworks.EInputActionOrigin.None)
			{
				if (Steamworks.SteamInput.GetAnalogActionOrigins(PLInput.Instance.CurrentSteamInputControllerHandle, PLInput.Instance.SteamInputStandardActionSetHandle, PLInput.Instance.GetAnalogActionHandle(this.m_InputActionName), this.originBuffer) > 0)
				{
					Steamworks.EInputActionOrigin eInputActionOrigin3 = this.originBuffer[0];
					if (eInputActionOrigin3 != this.CurrentlyDisplayedOrigin)
					{
						this.CurrentlyDisplayedOrigin = eInputActionOrigin3;
						flag = true;
					}
				}
				else if (Steamworks.SteamInput.GetAnalogActionOrigins(PLInput.Instance.CurrentSteamInputControllerHandle, PLInput.Instance.SteamInput_Piloting_ActionSetLayerHandle, PLInput.Instance.GetAnalogActionHandle(this.m_InputActionName), this.originBuffer) > 0)
				{
					Steamworks.EInputActionOrigin eInputActionOrigin4 = this.originBuffer[0];
					if (eInputActionOrigin4 != this.CurrentlyDisplayedOrigin)
					{
						this.CurrentlyDisplayedOrigin = eInputActionOrigin4;
						flag = true;
					}
				}
			}
		}
		// Does nothing until the image exists; the snapshot taken here is what the next frame's
		// comparisons use.
		if (this.InputActionImage != null && (this.m_InputActionNameChanged || flag))
		{
			this.m_InputActionNameChanged = false;
			this.cached_Controller_InputHandle = PLInput.Instance.CurrentSteamInputControllerHandle.m_InputHandle;
			this.cached_StandardActionSetHandle_InputActionSetHandle = PLInput.Instance.SteamInputStandardActionSetHandle.m_InputActionSetHandle;
			this.cached_InGamepadMode = PLInput.Instance.InGamepadMode;
			// The text form is always refreshed, even when the glyph will end up shown instead.
			this.InputActionLabel.text = PLInput.Instance.GetPrimaryKeyStringForAction(this.m_InputActionName, false);
			if (this.InputActionImage != null && this.TargetLabel != null)
			{
				// The glyph centre sits half the label's width plus one label height left of the
				// origin. For a label 100 wide and 20 high this gives x = -70. The key text is
				// moved a further half its own preferred width left, so a 40-wide text is centred
				// at x = -90.
				this.InputActionImage.rectTransform.anchoredPosition3D = new Vector3(-this.TargetLabel.preferredWidth * 0.5f - this.TargetLabel.preferredHeight, 0f);
				this.InputActionLabel.rectTransform.anchoredPosition3D = this.InputActionImage.rectTransform.anchoredPosition3D + new Vector3(-this.InputActionLabel.preferredWidth * 0.5f, 0f);
			}
			// Outside gamepad mode, or without Steam Input, only the key text can appear.
			if (string.IsNullOrEmpty(this.m_InputActionName) || !PLInput.Instance.InGamepadMode || !PLInput.Instance.HasInitSteamInput)
			{
				this.InputActionImage.enabled = false;
			}
			else if (this.CurrentlyDisplayedOrigin != Steamworks.EInputActionOrigin.None)
			{
				Steamworks.EInputActionOrigin currentlyDisplayedOrigin = this.CurrentlyDisplayedOrigin;
				// A cached null hides the glyph, and the final step then shows the key text in its
				// place.
				if (PLVisualInputLabel.LoadedInputTextures.ContainsKey(currentlyDisplayedOrigin))
				{
					this.InputActionImage.texture = PLVisualInputLabel.LoadedInputTextures[currentlyDisplayedOrigin];
					this.InputActionImage.enabled = (this.InputActionImage.texture != null);
				}
				else
				{
					// Steam returns a file path for the glyph. The 2×2 texture is only a starting
					// size, which LoadImage replaces with the image's real dimensions.
					string glyphForActionOrigin_Legacy = Steamworks.SteamInput.GetGlyphForActionOrigin_Legacy(this.CurrentlyDisplayedOrigin);
					if (File.Exists(glyphForActionOrigin_Legacy))
					{
						byte[] data = File.ReadAllBytes(glyphForActionOrigin_Legacy);
						Texture2D texture2D = new Texture2D(2, 2);
						texture2D.LoadImage(data);
						PLVisualInputLabel.LoadedInputTextures.Add(this.CurrentlyDisplayedOrigin, texture2D);
						this.InputActionImage.texture = texture2D;
						this.InputActionImage.enabled = true;
					}
					else
					{
						// The missing file is cached as null so later frames skip the disk check
						// for this origin.
						PLVisualInputLabel.LoadedInputTextures.Add(this.CurrentlyDisplayedOrigin, null);
						this.InputActionImage.enabled = false;
					}
				}
			}
			else
			{
				this.InputActionImage.enabled = false;
			}
		}
		if (this.InputActionImage != null && this.TargetLabel != null)
		{
			// Runs every frame after setup. The key text is visible only while the target label is
			// enabled, no glyph is shown and a name is set.
			this.InputActionLabel.enabled = (this.TargetLabel.enabled && !this.InputActionImage.enabled && !string.IsNullOrEmpty(this.m_InputActionName));
		}
	}
}
