/*
 * An on-screen keyboard that types into a targeted InputField, or into chat when no field is
 * targeted. In VR or gamepad mode it appears automatically, and when Steam is running outside VR
 * it uses Steam's floating keyboard instead of its own visuals. Start wires each key button to a
 * click handler. Update picks the target, chooses which keyboard to show and mirrors the target's
 * text into a display field.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PLVirtualKeyboard : PLUIMenu
{
	public static PLVirtualKeyboard Instance;

	public InputField TargetedInputField;

	public InputField DisplayInputField;

	public Button[] MainKeyboardNumbers;

	private Text[] MainKeyboardNumbers_Labels;

	public Button[] MainKeyboardLetters;

	private Text[] MainKeyboardLetters_Labels;

	public Button SpaceButton;

	public Button EnterButton;

	public Button ShiftButton;

	public Button BackspaceButton;

	private bool steamVirtualKeyboardShown;

	private Canvas m_Canvas;

	private bool Caps;

	public override void Start()
	{
		Instance = this;
		m_Canvas = GetComponent<Canvas>();
		MainKeyboardNumbers_Labels = new Text[MainKeyboardNumbers.Length];
		for (int i = 0; i < MainKeyboardNumbers.Length; i++)
		{
			MainKeyboardNumbers_Labels[i] = MainKeyboardNumbers[i].GetComponentInChildren<Text>();
			// A per-iteration local is captured, so each listener gets its own label rather than
			// the loop's final index.
			Text number = MainKeyboardNumbers_Labels[i];
			MainKeyboardNumbers[i].onClick.AddListener(delegate
			{
				ClickNumber(number);
			});
		}
		MainKeyboardLetters_Labels = new Text[MainKeyboardLetters.Length];
		for (int j = 0; j < MainKeyboardLetters.Length; j++)
		{
			MainKeyboardLetters_Labels[j] = MainKeyboardLetters[j].GetComponentInChildren<Text>();
			Text letter = MainKeyboardLetters_Labels[j];
			MainKeyboardLetters[j].onClick.AddListener(delegate
			{
				ClickLetter(letter);
			});
		}
		ShiftButton.onClick.AddListener(ClickShift);
		EnterButton.onClick.AddListener(ClickEnter);
		SpaceButton.onClick.AddListener(ClickSpace);
		BackspaceButton.onClick.AddListener(ClickBackspace);
		Caps = false;
		ResetLetterCapitalization();
		base.Start();
	}

	public void ClickNumber(Text number)
	{
		if (TargetedInputField != null)
		{
			// The key's label text is what gets typed, so Shift works by rewriting the labels.
			TargetedInputField.text += $"{number.text}";
		}
		else if (PLNetworkManager.Instance.IsTyping)
		{
			PLNetworkManager.Instance.CurrentChatText += $"{number.text}";
		}
	}

	public void ClickLetter(Text letter)
	{
		if (TargetedInputField != null)
		{
			TargetedInputField.text += $"{letter.text}";
		}
		else if (PLNetworkManager.Instance.IsTyping)
		{
			PLNetworkManager.Instance.CurrentChatText += $"{letter.text}";
		}
	}

	public void ClickSpace()
	{
		if (TargetedInputField != null)
		{
			TargetedInputField.text += " ";
		}
		else if (PLNetworkManager.Instance.IsTyping)
		{
			PLNetworkManager.Instance.CurrentChatText += " ";
		}
	}

	public void ClickBackspace()
	{
		if (TargetedInputField != null)
		{
			if (TargetedInputField.text.Length > 0)
			{
				// Removes one trailing character, and empty text is left unchanged. With no
				// targeted field, it edits the chat text.
				TargetedInputField.text = TargetedInputField.text.Substring(0, TargetedInputField.text.Length - 1);
			}
		}
		else if (PLNetworkManager.Instance.CurrentChatText.Length > 0)
		{
			PLNetworkManager.Instance.CurrentChatText = PLNetworkManager.Instance.CurrentChatText.Substring(0, PLNetworkManager.Instance.CurrentChatText.Length - 1);
		}
	}

	public void ClickShift()
	{
		Caps = !Caps;
		ResetLetterCapitalization();
	}

	public void ClickEnter()
	{
		if (TargetedInputField != null)
		{
			// Enter on a field just releases it. For chat, it submits the typed text.
			TargetedInputField = null;
		}
		else if (PLNetworkManager.Instance.IsTyping)
		{
			PLNetworkManager.Instance.ProcessCurrentChatText();
		}
	}

	private void ResetLetterCapitalization()
	{
		for (int i = 0; i < MainKeyboardLetters.Length; i++)
		{
			// Rewrites the label text in place, so later presses type the new case.
			MainKeyboardLetters_Labels[i].text = (Caps ? MainKeyboardLetters_Labels[i].text.ToUpper() : MainKeyboardLetters_Labels[i].text.ToLower());
		}
	}

	protected override void Update()
	{
		bool flag = PLSteamVR_AllPlatforms.XRSettingsenabled;
		// flag2 holds when a cursor-override key is bound and gamepad mode is active. It later
		// also disables canvas sorting override.
		bool flag2 = PLInput.Instance.GetPrimaryKeyStringForAction(PLInputBase.EInputActionName.GAMEPAD_OVERRIDE_CURSOR_USED) != "" && PLInput.Instance.InGamepadMode;
		flag |= flag2;
		// Picks up the selected InputField on about 1 frame in 20, since Random.Range(0, 20)
		// returns 0 to 19.
		if (flag && TargetedInputField == null && EventSystem.current.currentSelectedGameObject != null && Random.Range(0, 20) == 0 && EventSystem.current.currentSelectedGameObject.GetComponent<InputField>() != null)
		{
			TargetedInputField = EventSystem.current.currentSelectedGameObject.GetComponent<InputField>();
		}
		if (TargetedInputField != null && !TargetedInputField.gameObject.activeInHierarchy)
		{
			TargetedInputField = null;
		}
		// Showing a keyboard also needs something to type into.
		flag &= TargetedInputField != null || PLNetworkManager.Instance.IsTyping;
		if (SteamManager.Initialized && !PLSteamVR_AllPlatforms.active)
		{
			if (flag)
			{
				// If the Steam call returns false, the flag stays unset and the call is retried
				// next frame.
				if (!steamVirtualKeyboardShown && SteamUtils.ShowFloatingGamepadTextInput(EFloatingGamepadTextInputMode.k_EFloatingGamepadTextInputModeModeSingleLine, 50, 50, 250, 50))
				{
					steamVirtualKeyboardShown = true;
				}
			}
			else if (steamVirtualKeyboardShown)
			{
				SteamUtils.DismissFloatingGamepadTextInput();
				steamVirtualKeyboardShown = false;
			}
			// The built-in visuals stay hidden whenever Steam's keyboard path is in use.
			PLGlobal.SafeGameObjectSetActive(Visuals, active: false);
		}
		else
		{
			// Dismisses any Steam keyboard left open, for example after entering VR.
			if (SteamManager.Initialized && steamVirtualKeyboardShown)
			{
				SteamUtils.DismissFloatingGamepadTextInput();
				steamVirtualKeyboardShown = false;
			}
			PLGlobal.SafeGameObjectSetActive(Visuals, flag);
		}
		if (!Visuals.activeSelf)
		{
			return;
		}
		m_Canvas.overrideSorting = !flag2;
		if (TargetedInputField != null)
		{
			DisplayInputField.text = TargetedInputField.text;
			DisplayInputField.contentType = TargetedInputField.contentType;
			// Copies content and line type so the display matches the target field's formatting
			// and masking.
			DisplayInputField.lineType = TargetedInputField.lineType;
		}
		else if (PLNetworkManager.Instance.IsTyping)
		{
			DisplayInputField.text = PLNetworkManager.Instance.CurrentChatText;
			DisplayInputField.contentType = InputField.ContentType.Standard;
			DisplayInputField.lineType = InputField.LineType.MultiLineNewline;
		}
	}
}
