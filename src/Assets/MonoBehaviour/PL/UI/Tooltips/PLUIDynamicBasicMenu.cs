/*
 * Builds simple menus at runtime from a list of command objects (images, labels, input fields,
 * buttons), each of which knows how to make and place its own UI objects. Callers add or remove
 * commands on the PLUIDynamicBasicMenu singleton. While its Visuals object is active, each Update
 * creates elements for new commands, calls Activate on every command, and destroys elements whose
 * command has been removed. The menu's Awake must run before any input field or button command
 * builds its element, because those copy prefabs through the static Instance. Commands are plain
 * objects holding a Rect, and they keep a link to the element they last created so that Reposition
 * can move it later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base command: Rect gives size and anchored position, and Pivot defaults to the centre.
/// Subclasses call base.CreateElement first and then parent their visual object under its Root.
/// </summary>
public class DBM_Command
{
	public Rect Rect;

	public Color Color;

	public Vector2 Pivot = new Vector2(0.5f, 0.5f);

	public string CommandID = "";

	public UICommandElement element;

	/// <summary>
	/// Update calls this every frame for each listed command while the menu is visible, so
	/// overrides act as a per-frame hook.
	/// </summary>
	public virtual void Activate(UICommandElement inElement)
	{
	}

	public virtual UICommandElement CreateElement(Transform parent)
	{
		UICommandElement uICommandElement = new UICommandElement();
		uICommandElement.Command = this;
		// Stores the newest element on the command. PLUIDynamicBasicMenu.Update checks this field
		// to decide which buttons can take selection.
		element = uICommandElement;
		uICommandElement.Root = new GameObject("UICommandElement", typeof(RectTransform));
		uICommandElement.Root.transform.SetParent(parent);
		uICommandElement.Root.transform.localPosition = Vector3.zero;
		uICommandElement.Root.transform.localRotation = Quaternion.identity;
		uICommandElement.Root.transform.localScale = Vector3.one;
		return uICommandElement;
	}

	public virtual void Reposition()
	{
	}
}
public class DBM_Image : DBM_Command
{
	public Sprite Sprite;

	public Image.Type ImageType;

	public Image Element_Image;

	/// <summary>
	/// Sliced is the default image type, so a Sprite that has borders stretches without distorting
	/// its corners.
	/// </summary>
	public DBM_Image(Rect inRect, Color inColor, Sprite inSprite, Image.Type inType = Image.Type.Sliced)
	{
		Rect = inRect;
		Color = inColor;
		Sprite = inSprite;
		ImageType = inType;
	}

	public override UICommandElement CreateElement(Transform parent)
	{
		UICommandElement uICommandElement = base.CreateElement(parent);
		Image component = new GameObject("image", typeof(Image)).GetComponent<Image>();
		Element_Image = component;
		component.sprite = Sprite;
		component.color = Color;
		component.type = ImageType;
		component.transform.SetParent(uICommandElement.Root.transform);
		component.transform.localPosition = Vector3.zero;
		component.transform.localRotation = Quaternion.identity;
		component.transform.localScale = Vector3.one;
		component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Rect.width);
		component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Rect.height);
		// A fresh Image object has centred anchors by default, so Rect.position is an offset from
		// the centre of the Root.
		component.rectTransform.anchoredPosition = Rect.position;
		// Pivot is applied only here. Reposition does not reapply it, so changing Pivot after the
		// element exists has no visible effect.
		component.rectTransform.pivot = Pivot;
		return uICommandElement;
	}

	/// <summary>
	/// The menu never calls this. Callers must call it after editing Rect to resize and move an
	/// element that already exists, and it does nothing before CreateElement has run.
	/// </summary>
	public override void Reposition()
	{
		if (!(Element_Image == null))
		{
			Element_Image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Rect.width);
			Element_Image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Rect.height);
			Element_Image.rectTransform.anchoredPosition = Rect.position;
		}
	}
}
public class DBM_Text : DBM_Command
{
	public string Content;

	public int FontSize;

	public TextAnchor TextAlignment;

	public bool ResizeForBestFit;

	public Text Element_Label;

	public DBM_Text(Rect inRect, Color inColor, string inContent, int inFontSize, TextAnchor inAlignment = TextAnchor.MiddleCenter, bool resizeForBestFit = false)
	{
		Rect = inRect;
		Color = inColor;
		Content = inContent;
		FontSize = inFontSize;
		TextAlignment = inAlignment;
		ResizeForBestFit = resizeForBestFit;
	}

	public override UICommandElement CreateElement(Transform parent)
	{
		UICommandElement uICommandElement = base.CreateElement(parent);
		Text component = new GameObject("label", typeof(Text)).GetComponent<Text>();
		Element_Label = component;
		component.font = PLGlobal.Instance.MainFont;
		component.fontSize = FontSize;
		component.text = Content;
		component.alignment = TextAlignment;
		component.color = Color;
		component.resizeTextForBestFit = ResizeForBestFit;
		// With best fit turned on, text shrinks between 8 and FontSize as needed. For example,
		// FontSize 20 allows sizes from 8 to 20.
		component.resizeTextMaxSize = FontSize;
		component.resizeTextMinSize = 8;
		// The label ignores raycasts, so it never blocks clicks meant for the elements underneath
		// it.
		component.raycastTarget = false;
		component.transform.SetParent(uICommandElement.Root.transform);
		component.transform.localPosition = Vector3.zero;
		component.transform.localRotation = Quaternion.identity;
		component.transform.localScale = Vector3.one;
		component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Rect.width);
		component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Rect.height);
		component.rectTransform.anchoredPosition = Rect.position;
		component.rectTransform.pivot = Pivot;
		return uICommandElement;
	}

	public override void Reposition()
	{
		if (!(Element_Label == null))
		{
			Element_Label.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Rect.width);
			Element_Label.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Rect.height);
			Element_Label.rectTransform.anchoredPosition = Rect.position;
		}
	}
}
public class DBM_InputField : DBM_Command
{
	public InputField Field;

	public DBM_InputField(Rect inRect)
	{
		Rect = inRect;
	}

	/// <summary>
	/// This class has no Reposition override, so the base no-op runs and a changed Rect is not
	/// applied to an existing field.
	/// </summary>
	public override UICommandElement CreateElement(Transform parent)
	{
		UICommandElement uICommandElement = base.CreateElement(parent);
		// Copies the prefab that the menu singleton holds. The copy is activated below in case the
		// prefab was saved inactive.
		GameObject gameObject = Object.Instantiate(PLUIDynamicBasicMenu.Instance.DBM_InputField_Prefab);
		Field = gameObject.GetComponent<InputField>();
		Field.gameObject.SetActive(value: true);
		Field.transform.SetParent(uICommandElement.Root.transform);
		Field.transform.localPosition = Vector3.zero;
		Field.transform.localRotation = Quaternion.identity;
		Field.transform.localScale = Vector3.one;
		Field.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Rect.width);
		Field.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Rect.height);
		Field.GetComponent<RectTransform>().anchoredPosition = Rect.position;
		Field.GetComponent<RectTransform>().pivot = Pivot;
		return uICommandElement;
	}
}
public class DBM_Button : DBM_Command
{
	public string ButtonText;

	public ButtonClick ClickAction;

	public ColorBlock Colors;

	public Button Button;

	public Text Label;

	public DBM_Button(Rect inRect, Color inColor, string inText, ButtonClick inAction, ColorBlock inColors)
	{
		Rect = inRect;
		Color = inColor;
		Colors = inColors;
		ButtonText = inText;
		ClickAction = inAction;
	}

	public override UICommandElement CreateElement(Transform parent)
	{
		UICommandElement uICommandElement = base.CreateElement(parent);
		// The prefab is deactivated in the menu's Awake, so every copy starts inactive until
		// SetActive below.
		GameObject gameObject = Object.Instantiate(PLUIDynamicBasicMenu.Instance.DBM_Button_Prefab);
		Button component = gameObject.GetComponent<Button>();
		// The lambda reads ClickAction when the click happens, so assigning a new delegate after
		// creation changes what the button does.
		component.onClick.AddListener(delegate
		{
			ClickAction();
		});
		Button = component;
		component.gameObject.SetActive(value: true);
		component.transform.SetParent(uICommandElement.Root.transform);
		component.transform.localPosition = Vector3.zero;
		component.transform.localRotation = Quaternion.identity;
		component.transform.localScale = Vector3.one;
		component.colors = Colors;
		component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Rect.width);
		component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Rect.height);
		component.GetComponent<RectTransform>().anchoredPosition = Rect.position;
		component.GetComponent<RectTransform>().pivot = Pivot;
		// Label is the first Text found under the button copy, and its text is set from ButtonText
		// only at creation time.
		Text componentInChildren = gameObject.GetComponentInChildren<Text>();
		componentInChildren.text = ButtonText;
		Label = componentInChildren;
		return uICommandElement;
	}

	public override void Reposition()
	{
		if (!(Button == null))
		{
			Button.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Rect.width);
			Button.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Rect.height);
			Button.GetComponent<RectTransform>().anchoredPosition = Rect.position;
		}
	}
}
/// <summary>
/// Pairs a command with the root GameObject made for it. The menu treats a null or destroyed Root
/// as a signal to drop the pair.
/// </summary>
public class UICommandElement
{
	public DBM_Command Command;

	public GameObject Root;
}
public class PLUIDynamicBasicMenu : PLUIMenu
{
	public static PLUIDynamicBasicMenu Instance;

	/// <summary>
	/// Desired contents of the menu. Update brings CommandElements into line with this list.
	/// </summary>
	private List<DBM_Command> Commands = new List<DBM_Command>();

	/// <summary>
	/// Elements currently built, matched to commands by reference.
	/// </summary>
	private List<UICommandElement> CommandElements = new List<UICommandElement>();

	public GameObject DBM_Button_Prefab;

	public ColorBlock DefaultButtonColorBlock;

	public ColorBlock DefaultButtonColorBlock_Muted;

	public GameObject DBM_InputField_Prefab;

	public Sprite TabMenuFill;

	public Sprite TabMenuOutline;

	public Sprite TabMenuOutlineNormal;

	/// <summary>
	/// Clears only the list. The matching elements are destroyed on the next Update that runs while
	/// Visuals is active.
	/// </summary>
	public void ClearCommands()
	{
		Commands.Clear();
	}

	/// <summary>
	/// Returns its argument so callers can keep a typed handle. The same command can be added
	/// twice; Update then builds one element for it but calls Activate twice per frame.
	/// </summary>
	public DBM_Command AddCommand(DBM_Command inCommand)
	{
		Commands.Add(inCommand);
		return inCommand;
	}

	public bool HasCommand(DBM_Command inCommand)
	{
		return Commands.Contains(inCommand);
	}

	public void RemoveCommand(DBM_Command inCommand)
	{
		// Removes only the first occurrence, so a command added twice keeps its element.
		Commands.Remove(inCommand);
	}

	/// <summary>
	/// Linear search by reference, run once per command every frame.
	/// </summary>
	private UICommandElement GetElementForCommand(DBM_Command command)
	{
		foreach (UICommandElement commandElement in CommandElements)
		{
			if (commandElement.Command == command)
			{
				return commandElement;
			}
		}
		return null;
	}

	protected override void Update()
	{
		base.Update();
		// While the menu is hidden, no elements are created, activated or destroyed, so changes to
		// the commands wait until it is shown.
		if (!Visuals.activeSelf)
		{
			return;
		}
		// When nothing inside Visuals is selected, the root of each button command that already
		// has an element is handed to the input system. The exact type check skips subclasses of
		// DBM_Button.
		if (Commands.Count > 0 && !PLInput.Instance.ValidSelectedGameObject(Visuals.transform))
		{
			foreach (DBM_Command command in Commands)
			{
				if (command.GetType() == typeof(DBM_Button) && command.element != null)
				{
					PLInput.Instance.SetSelectedGameObject(command.element.Root, 5f);
				}
			}
		}
		foreach (DBM_Command command2 in Commands)
		{
			UICommandElement uICommandElement = GetElementForCommand(command2);
			if (uICommandElement == null)
			{
				// Elements are parented to Visuals, so they are shown and hidden with it.
				uICommandElement = command2.CreateElement(Visuals.transform);
				CommandElements.Add(uICommandElement);
			}
			command2.Activate(uICommandElement);
		}
		// Destroys elements whose command is no longer listed. Root is set to null here rather
		// than removing from the list during the foreach, which would invalidate the enumerator.
		foreach (UICommandElement commandElement in CommandElements)
		{
			if (!Commands.Contains(commandElement.Command))
			{
				Object.Destroy(commandElement.Root);
				commandElement.Root = null;
			}
		}
		// Unity's overloaded == also treats Roots destroyed elsewhere as null, so those pairs are
		// dropped as well.
		CommandElements.RemoveAll((UICommandElement item) => item.Root == null);
	}

	private void Awake()
	{
		Instance = this;
		// Keeps the button template hidden in the scene. CreateElement activates each copy it
		// makes.
		DBM_Button_Prefab.SetActive(value: false);
		// default(ColorBlock) leaves fadeDuration at zero, so colour changes between states are
		// instant.
		DefaultButtonColorBlock = default(ColorBlock);
		DefaultButtonColorBlock.normalColor = Color.grey;
		DefaultButtonColorBlock.highlightedColor = Color.white;
		// Multiplying grey by 0.5 halves alpha too: (0.5,0.5,0.5,1) becomes (0.25,0.25,0.25,0.5).
		DefaultButtonColorBlock.disabledColor = Color.grey * 0.5f;
		DefaultButtonColorBlock.pressedColor = Color.white;
		DefaultButtonColorBlock.selectedColor = Color.grey;
		DefaultButtonColorBlock.colorMultiplier = 1f;
		DefaultButtonColorBlock_Muted = default(ColorBlock);
		DefaultButtonColorBlock_Muted.normalColor = Color.grey;
		DefaultButtonColorBlock_Muted.highlightedColor = Color.white;
		DefaultButtonColorBlock_Muted.disabledColor = Color.grey * 0.5f;
		DefaultButtonColorBlock_Muted.pressedColor = Color.white;
		DefaultButtonColorBlock_Muted.selectedColor = Color.grey;
		// The muted block matches the default except for this multiplier. For example, normal grey
		// 0.5 is shown at about 0.375.
		DefaultButtonColorBlock_Muted.colorMultiplier = 0.75f;
	}
}
