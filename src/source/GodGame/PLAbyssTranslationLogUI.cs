/*
 * Drives a shipboard translator panel for abyss logs. While the local player is aboard, it
 * captures the nearest uncaptured log within the activation radius, makes that log current, and
 * reveals its words gradually. Reveal passes run at random, at most every 0.1 s. They add entries
 * to two dictionaries, one for content and one for titles, keyed by log, page and word index. Each
 * entry's value is the word's difficulty tier, read from <1>/<2>/<3> tags. The formatter compares
 * each tier with a solving ability that grows with captured logs and writes the result into
 * overlapping label pairs: a grey in-progress layer of scrambled letters and a white completed
 * layer. The panel is built once the ship's world canvas exists, and its arrow buttons cycle
 * through captured logs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class PLAbyssTranslationLogUI : MonoBehaviour
{
	private void Start()
	{
		// Looping translator sound; Update switches it on only for a short window after a word is
		// revealed.
		this.SFXControl = base.gameObject.AddComponent<PLAmbientSFXControl>();
		this.SFXControl.Event = "abyss_translator_effect";
	}

	/// <summary>
	/// Builds the panel, called from Update once the ship's world canvas exists and TranslatorBG is
	/// still null. Every element goes on layer 3 under the background. Each title pair and each
	/// text pair share one rect and position, so the grey in-progress label and the white completed
	/// label overlap, and transparent runs in one let the other's words show through.
	/// </summary>
	private void SetupUI()
	{
		this.TranslatorBG = new GameObject("TranslatorBG", new Type[]
		{
			typeof(Image)
		});
		this.TranslatorBG.transform.SetParent(this.Ship.worldUiCanvas.gameObject.transform);
		// Multiplies this object's local position by 50 (1 / 0.02) to place the background under
		// the canvas; the same assignment is repeated after resizing.
		this.TranslatorBG.transform.localPosition = base.transform.localPosition / 0.02f;
		this.TranslatorBG.transform.localRotation = base.transform.localRotation;
		this.TranslatorBG.transform.localScale = Vector3.one * 0.2f;
		this.TranslatorBG.layer = 3;
		this.TranslatorBGImage = this.TranslatorBG.GetComponent<Image>();
		this.TranslatorBGImage.sprite = PLGlobal.Instance.TabFillSprite;
		this.TranslatorBGImage.type = Image.Type.Sliced;
		this.TranslatorBGImage.color = new Color(0.49411765f, 0.7490196f, 1f, 0.14117648f);
		// Keeps the background out of UI raycasts so it does not catch clicks meant for the arrow
		// buttons.
		this.TranslatorBGImage.raycastTarget = false;
		this.TranslatorBGImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 660f);
		this.TranslatorBGImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 350f);
		this.TranslatorBG.transform.localPosition = base.transform.localPosition / 0.02f;
		GameObject gameObject = new GameObject("Title_InProgress", new Type[]
		{
			typeof(Text)
		});
		gameObject.transform.SetParent(this.TranslatorBGImage.transform);
		gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
		gameObject.layer = 3;
		this.Title_InProgress = gameObject.GetComponent<Text>();
		this.Title_InProgress.font = PLGlobal.Instance.ComputerFont;
		this.Title_InProgress.alignment = TextAnchor.MiddleCenter;
		this.Title_InProgress.resizeTextForBestFit = true;
		this.Title_InProgress.resizeTextMinSize = 8;
		this.Title_InProgress.resizeTextMaxSize = 30;
		// Grey in-progress title; Title_Completed below takes the same size and position in white.
		this.Title_InProgress.color = Color.grey;
		this.Title_InProgress.text = "";
		this.Title_InProgress.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 450f);
		this.Title_InProgress.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 45f);
		gameObject.transform.localPosition = new Vector3(0f, 115f, 0f);
		GameObject gameObject2 = new GameObject("Title_Completed", new Type[]
		{
			typeof(Text)
		});
		gameObject2.transform.SetParent(this.TranslatorBGImage.transform);
		gameObject2.transform.localPosition = new Vector3(0f, 0f, 0f);
		gameObject2.transform.localRotation = Quaternion.identity;
		gameObject2.transform.localScale = Vector3.one;
		gameObject2.layer = 3;
		this.Title_Completed = gameObject2.GetComponent<Text>();
		this.Title_Completed.font = PLGlobal.Instance.ComputerFont;
		this.Title_Completed.alignment = TextAnchor.MiddleCenter;
		this.Title_Completed.resizeTextForBestFit = true;
		this.Title_Completed.resizeTextMinSize = 8;
		this.Title_Completed.resizeTextMaxSize = 30;
		this.Title_Completed.color = Color.white;
		this.Title_Completed.text = "";
		this.Title_Completed.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 450f);
		this.Title_Completed.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 45f);
		gameObject2.transform.localPosition = new Vector3(0f, 115f, 0f);
		GameObject gameObject3 = new GameObject("Text_InProgress", new Type[]
		{
			typeof(Text)
		});
		gameObject3.transform.SetParent(this.TranslatorBGImage.transform);
		gameObject3.transform.localPosition = new Vector3(0f, 0f, 0f);
		gameObject3.transform.localRotation = Quaternion.identity;
		gameObject3.transform.localScale = Vector3.one;
		gameObject3.layer = 3;
		this.Text_InProgress = gameObject3.GetComponent<Text>();
		this.Text_InProgress.font = PLGlobal.Instance.ComputerFont;
		this.Text_InProgress.alignment = TextAnchor.MiddleCenter;
		this.Text_InProgress.resizeTextForBestFit = true;
		this.Text_InProgress.resizeTextMinSize = 8;
		this.Text_InProgress.resizeTextMaxSize = 30;
		// Grey in-progress body; Text_Completed below overlays it in white at the same rect.
		this.Text_InProgress.color = Color.grey;
		this.Text_InProgress.text = "";
		this.Text_InProgress.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 550f);
		this.Text_InProgress.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 220f);
		gameObject3.transform.localPosition = new Vector3(0f, -22f, 0f);
		GameObject gameObject4 = new GameObject("Text_Completed", new Type[]
		{
			typeof(Text)
		});
		gameObject4.transform.SetParent(this.TranslatorBGImage.transform);
		gameObject4.transform.localPosition = new Vector3(0f, 0f, 0f);
		gameObject4.transform.localRotation = Quaternion.identity;
		gameObject4.transform.localScale = Vector3.one;
		gameObject4.layer = 3;
		this.Text_Completed = gameObject4.GetComponent<Text>();
		this.Text_Completed.font = PLGlobal.Instance.ComputerFont;
		this.Text_Completed.alignment = TextAnchor.MiddleCenter;
		this.Text_Completed.resizeTextForBestFit = true;
		this.Text_Completed.resizeTextMinSize = 8;
		this.Text_Completed.resizeTextMaxSize = 30;
		this.Text_Completed.color = Color.white;
		this.Text_Completed.text = "";
		this.Text_Completed.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 550f);
		this.Text_Completed.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 220f);
		gameObject4.transform.localPosition = new Vector3(0f, -22f, 0f);
		GameObject gameObject5 = new GameObject("ContentLabel_LogFiles", new Type[]
		{
			typeof(Text)
		});
		gameObject5.transform.SetParent(this.TranslatorBGImage.transform);
		gameObject5.transform.localPosition = new Vector3(0f, 0f, 0f);
		gameObject5.transform.localRotation = Quaternion.identity;
		gameObject5.transform.localScale = Vector3.one;
		gameObject5.layer = 3;
		this.ContentLabel_LogFiles = gameObject5.GetComponent<Text>();
		this.ContentLabel_LogFiles.font = PLGlobal.Instance.ComputerFont;
		this.ContentLabel_LogFiles.alignment = TextAnchor.MiddleCenter;
		this.ContentLabel_LogFiles.resizeTextForBestFit = true;
		this.ContentLabel_LogFiles.resizeTextMinSize = 8;
		this.ContentLabel_LogFiles.resizeTextMaxSize = 30;
		this.ContentLabel_LogFiles.color = Color.white;
		this.ContentLabel_LogFiles.text = "";
		this.ContentLabel_LogFiles.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 550f);
		this.ContentLabel_LogFiles.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 200f);
		// Row of dots for captured logs, refilled every frame in Update.
		this.ContentLabel_LogFiles.transform.localPosition = new Vector3(0f, -145f, 0f);
		GameObject gameObject6 = new GameObject("Log_GoBackOne", new Type[]
		{
			typeof(Image),
			typeof(Button)
		});
		this.LogGoBackOne = gameObject6.GetComponent<Button>();
		gameObject6.GetComponent<Image>().sprite = PLGlobal.Instance.LeftArrowSprite;
		this.LogGoBackOne.transform.SetParent(this.TranslatorBGImage.transform);
		this.LogGoBackOne.transform.localRotation = Quaternion.identity;
		this.LogGoBackOne.transform.localScale = Vector3.one;
		this.LogGoBackOne.gameObject.layer = 3;
		this.LogGoBackOne.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 32f);
		this.LogGoBackOne.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 32f);
		// Left arrow steps to the previous captured log and the right arrow to the next; Update
		// shows them only when more than one log is captured.
		this.LogGoBackOne.transform.localPosition = new Vector3(-275f, -145f, 0f);
		this.LogGoBackOne.onClick.AddListener(delegate()
		{
			this.GoBackOneLog();
		});
		GameObject gameObject7 = new GameObject("Log_GoUpOne", new Type[]
		{
			typeof(Image),
			typeof(Button)
		});
		this.LogGoUpOne = gameObject7.GetComponent<Button>();
		gameObject7.GetComponent<Image>().sprite = PLGlobal.Instance.RightArrowSprite;
		this.LogGoUpOne.transform.SetParent(this.TranslatorBGImage.transform);
		this.LogGoUpOne.transform.localRotation = Quaternion.identity;
		this.LogGoUpOne.transform.localScale = Vector3.one;
		this.LogGoUpOne.gameObject.layer = 3;
		this.LogGoUpOne.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 32f);
		this.LogGoUpOne.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 32f);
		this.LogGoUpOne.transform.localPosition = new Vector3(275f, -145f, 0f);
		this.LogGoUpOne.onClick.AddListener(delegate()
		{
			this.GoUpOneLog();
		});
	}

	private void Update()
	{
		// Visibility applies once the UI exists. The panel shows when the viewed pawn is aboard,
		// the camera is in "LocalPawn" mode, the starmap is closed and no exterior view is active.
		if (this.TranslatorBG != null)
		{
			bool flag = PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip == this.Ship;
			if (flag && PLCameraSystem.Instance.GetModeString() == "LocalPawn" && !PLStarmap.Instance.IsActive && !PLNetworkManager.Instance.ViewedPawn.ExteriorViewActive())
			{
				if (!this.TranslatorBG.gameObject.activeSelf)
				{
					this.TranslatorBG.gameObject.SetActive(true);
				}
			}
			else if (this.TranslatorBG.gameObject.activeSelf)
			{
				this.TranslatorBG.gameObject.SetActive(false);
			}
			// Sound plays only within 1.2 s of the last word reveal, and only while the viewed
			// pawn is on this ship.
			this.SFXControl.SFXEnabled = (flag && Time.time - this.LastSFXPlayedTime < 1.2f);
		}
		this.Lifetime += Time.deltaTime;
		// After 25 s, checks every frame whether every log in PLAbyssLog.All is captured. It also
		// requires more than 20 logs to exist, and the flag stops a second unlock.
		if (this.Lifetime > 25f && !this.TriggeredAllDataAchievement)
		{
			bool flag2 = false;
			foreach (PLAbyssLog plabyssLog in PLAbyssLog.All)
			{
				if (!this.Ship.IsLogOfIndex_Captured(plabyssLog.LogIndex))
				{
					flag2 = true;
				}
			}
			if (!flag2 && PLAbyssLog.All.Count > 20)
			{
				this.TriggeredAllDataAchievement = true;
				PLServer.Instance.ClientUnlockAchievement(41);
			}
		}
		// Capture and text updates follow the local pawn, while the visibility check above follows
		// the viewed pawn.
		if (this.Ship != null && PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.CurrentShip == this.Ship)
		{
			if (this.Ship.worldUiCanvas != null && this.TranslatorBG == null)
			{
				this.SetupUI();
			}
			// Nearest-log search compares squared distances, starting from the squared activation
			// radius, so only a log strictly inside it can win; plabyssLog2 stays null when none
			// is in range.
			float num = PLAbyssLog.RadiusActivation * PLAbyssLog.RadiusActivation;
			PLAbyssLog plabyssLog2 = null;
			foreach (PLAbyssLog plabyssLog3 in PLAbyssLog.All)
			{
				float num2 = Vector3.SqrMagnitude(plabyssLog3.transform.position - this.Ship.Exterior.transform.position);
				if (num2 < num)
				{
					num = num2;
					plabyssLog2 = plabyssLog3;
				}
			}
			if (this.Ship != null)
			{
				StringBuilder stringBuilder = new StringBuilder();
				// One slot per log index 0–28: a plain dot for the current log, a grey dot for
				// other captured logs and nothing for uncaptured ones. For example, captured
				// {0,2,5} with current 2 gives grey, plain, grey.
				for (byte b = 0; b < 29; b += 1)
				{
					if (this.CurrentLog != null && (int)this.CurrentLog.LogIndex == (int)b)
					{
						stringBuilder.Append("●");
					}
					else if (this.Ship.IsLogOfIndex_Captured(b))
					{
						stringBuilder.Append("<color=#aaaaaaff>●</color>");
					}
				}
				this.ContentLabel_LogFiles.text = stringBuilder.ToString();
			}
			// Entering range of a new log captures it at once and shows its first page; a nearby
			// log that is already captured does not pull the view back.
			if (this.Ship != null && plabyssLog2 != null && !this.Ship.IsLogOfIndex_Captured(plabyssLog2.LogIndex))
			{
				this.CurrentLog = plabyssLog2;
				this.Ship.CaptureLogIndex(this.CurrentLog.LogIndex);
				this.PageID = 0;
			}
			// Limits reveal passes to at most one per 0.1 s; UpdateWordMappings skips most of them
			// at random.
			if (Time.time - this.LastAddWordMappingsTime > 0.1f)
			{
				this.LastAddWordMappingsTime = Time.time;
				this.UpdateWordMappings();
			}
			// Button visibility is rechecked on roughly 1% of frames.
			if (UnityEngine.Random.value < 0.01f)
			{
				PLGlobal.SafeGameObjectSetActive(this.LogGoUpOne.gameObject, this.Ship.GetNumberOfLogsCaptured() > 1);
				PLGlobal.SafeGameObjectSetActive(this.LogGoBackOne.gameObject, this.Ship.GetNumberOfLogsCaptured() > 1);
			}
			// Text is reformatted every frame, so unrevealed words get fresh random letters each
			// frame.
			string text;
			string text2;
			this.GetCurrentFormattedText(out text, out text2);
			this.Text_InProgress.text = text;
			this.Text_Completed.text = text2;
			string text3;
			string text4;
			this.GetCurrentFormattedTitle(out text3, out text4);
			this.Title_InProgress.text = text3;
			this.Title_Completed.text = text4;
		}
	}

	private string GetCurrentContentTitle()
	{
		if (this.CurrentLog != null)
		{
			return this.CurrentLog.DisplayName;
		}
		return "";
	}

	/// <summary>
	/// Returns the current page of the current log; with no log, it returns a localized
	/// placeholder.
	/// </summary>
	private string GetCurrentPageContent()
	{
		if (this.CurrentLog != null)
		{
			return this.CurrentLog.ContentByPage[this.PageID];
		}
		return PLLocalize.Localize("No text found", false);
	}

	/// <summary>
	/// One random reveal pass over a text. It splits on spaces, tracks each word's start offset in
	/// num, and gives the word tier 0–3 from any tagged span that overlaps it. Untagged words are
	/// added with chance 0.9 and tagged ones with 0.5, since the clamp caps any tier at 0.4. Mapped
	/// words are skipped, and after each addition there is a 40% chance the pass stops adding, so
	/// words appear in short bursts.
	/// </summary>
	private void Internal_UpdateWordMappings(Dictionary<int, float> WordMappings, string curPageContent, int page)
	{
		Regex regex = new Regex("<1>(.*?)<\\/1>");
		Regex regex2 = new Regex("<2>(.*?)<\\/2>");
		Regex regex3 = new Regex("<3>(.*?)<\\/3>");
		MatchCollection matchCollection = regex.Matches(curPageContent);
		MatchCollection matchCollection2 = regex2.Matches(curPageContent);
		MatchCollection matchCollection3 = regex3.Matches(curPageContent);
		string[] array = curPageContent.Split(new char[]
		{
			' '
		});
		int num = 0;
		bool flag = true;
		for (int i = 0; i < array.Length; i++)
		{
			float num2 = 0f;
			int wordKeyFromIndexAndPage = this.GetWordKeyFromIndexAndPage(i, this.PageID);
			foreach (object obj in matchCollection)
			{
				Match match = (Match)obj;
				// A span counts if it starts before num + 3 and ends after num. So '<2>word' at
				// offset 10, with its match at 10, is tier 2. Later loops overwrite earlier ones,
				// so tier 3 wins over 2 and 1.
				if (match.Index < num + 3 && match.Index + match.Length > num)
				{
					num2 = 1f;
				}
			}
			foreach (object obj2 in matchCollection2)
			{
				Match match2 = (Match)obj2;
				if (match2.Index < num + 3 && match2.Index + match2.Length > num)
				{
					num2 = 2f;
				}
			}
			foreach (object obj3 in matchCollection3)
			{
				Match match3 = (Match)obj3;
				if (match3.Index < num + 3 && match3.Index + match3.Length > num)
				{
					num2 = 3f;
				}
			}
			if (flag && !WordMappings.ContainsKey(wordKeyFromIndexAndPage) && UnityEngine.Random.value < 0.9f - Mathf.Clamp(num2, 0f, 0.4f))
			{
				WordMappings.Add(wordKeyFromIndexAndPage, num2);
				this.LastSFXPlayedTime = Time.time;
				if (UnityEngine.Random.value < 0.4f)
				{
					flag = false;
				}
			}
			// Advances past the word and its separating space, matching Split(' ') so offsets line
			// up with the regex match indexes.
			num += array[i].Length + 1;
		}
	}

	/// <summary>
	/// Runs the content pass with 30% probability. The title pass runs only after that, with a
	/// further 30%, so about 9% of calls reach titles.
	/// </summary>
	private void UpdateWordMappings()
	{
		if (UnityEngine.Random.value < 0.7f)
		{
			return;
		}
		this.Internal_UpdateWordMappings(this.WordMappingsContent, this.GetCurrentPageContent(), this.PageID);
		if (UnityEngine.Random.value < 0.7f)
		{
			return;
		}
		this.Internal_UpdateWordMappings(this.WordMappingsTitles, this.GetCurrentContentTitle(), 0);
	}

	/// <summary>
	/// Tier threshold from the captured log count: 0.14 per log, capped at 3. For example, 7 logs
	/// give 0.98, still below tier 1; 8 give 1.12 and solve tier 1; 15 give 2.1; 22 give 3.08,
	/// clamped to 3. Tier 0 words pass even with no logs, since 0 &lt;= 0.
	/// </summary>
	public static float CurrentSolvingAbility(PLAbyssShipInfo Ship)
	{
		if (Ship == null)
		{
			return 0f;
		}
		return Mathf.Clamp((float)Ship.GetNumberOfLogsCaptured() * 0.14f, 0f, 3f);
	}

	/// <summary>
	/// Packs the word index into bits 0–9, the page into bits 10–11 and the log index from bit 12,
	/// using 100 when there is no current log. For example, word 5, page 1, log 3 gives 5 | 1024 |
	/// 12288 = 13317. Keys stay distinct only for index below 1024 and page below 4.
	/// </summary>
	private int GetWordKeyFromIndexAndPage(int index, int page)
	{
		int num = 100;
		if (this.CurrentLog != null)
		{
			num = (int)this.CurrentLog.LogIndex;
		}
		return index | page << 10 | num << 12;
	}

	/// <summary>
	/// Builds both overlapping layers word by word after stripping the tier tags. A mapped,
	/// solvable word appears in progressColorString on the in-progress layer, and plainly (or light
	/// red #ff6666 for tier 1 and up) on the completed layer. A mapped word above the solving
	/// ability becomes random letters, transparent in progress and red when completed. An unmapped
	/// word shows random letters in progress and the real word transparent in completed. Random
	/// strings match the stripped word's length, so both layers keep the same character count.
	/// </summary>
	private void InternalGetCurrentFormattedText(string curPageContent, Dictionary<int, float> WordMappings, int page, string progressColorString, string completedColorString, out string inProgress, out string completed)
	{
		string[] array = curPageContent.Split(new char[]
		{
			' '
		});
		StringBuilder stringBuilder = new StringBuilder();
		StringBuilder stringBuilder2 = new StringBuilder();
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i].Replace("<1>", "").Replace("</1>", "").Replace("<2>", "").Replace("</2>", "").Replace("<3>", "").Replace("</3>", "");
			int wordKeyFromIndexAndPage = this.GetWordKeyFromIndexAndPage(i, page);
			if (WordMappings.ContainsKey(wordKeyFromIndexAndPage))
			{
				if (WordMappings[wordKeyFromIndexAndPage] <= PLAbyssTranslationLogUI.CurrentSolvingAbility(this.Ship))
				{
					stringBuilder.Append(progressColorString);
					stringBuilder.Append(text);
					stringBuilder.Append("</color>");
					if (WordMappings[wordKeyFromIndexAndPage] >= 1f)
					{
						stringBuilder2.Append("<color=#ff6666>");
						stringBuilder2.Append(text);
						stringBuilder2.Append("</color>");
					}
					else
					{
						if (completedColorString != "")
						{
							stringBuilder2.Append(completedColorString);
						}
						stringBuilder2.Append(text);
						if (completedColorString != "")
						{
							stringBuilder2.Append("</color>");
						}
					}
				}
				else
				{
					string randomStringOfLength = this.GetRandomStringOfLength(text.Length);
					stringBuilder.Append("<color=#00000000>");
					stringBuilder.Append(randomStringOfLength);
					stringBuilder.Append("</color>");
					stringBuilder2.Append("<color=#ff0000>");
					stringBuilder2.Append(randomStringOfLength);
					stringBuilder2.Append("</color>");
				}
			}
			else
			{
				stringBuilder.Append(this.GetRandomStringOfLength(text.Length));
				stringBuilder2.Append("<color=#00000000>");
				stringBuilder2.Append(text);
				stringBuilder2.Append("</color>");
			}
			// Single space between words and none after the last, mirroring Split(' ').
			if (i != array.Length - 1)
			{
				stringBuilder.Append(' ');
				stringBuilder2.Append(' ');
			}
		}
		inProgress = stringBuilder.ToString();
		completed = stringBuilder2.ToString();
	}

	private void GetCurrentFormattedText(out string inProgress, out string completed)
	{
		// A transparent in-progress colour means a solved content word shows only in the white
		// completed layer.
		this.InternalGetCurrentFormattedText(this.GetCurrentPageContent(), this.WordMappingsContent, this.PageID, "<color=#00000000>", "", out inProgress, out completed);
	}

	private void GetCurrentFormattedTitle(out string inProgress, out string completed)
	{
		// Titles draw a solved word in dark grey on the in-progress layer as well.
		this.InternalGetCurrentFormattedText(this.GetCurrentContentTitle(), this.WordMappingsTitles, 0, "<color=#555555>", "", out inProgress, out completed);
	}

	private string GetRandomStringOfLength(int length)
	{
		char[] array = new char[length];
		for (int i = 0; i < length; i++)
		{
			// Range(65, 91) on ints excludes the upper bound, so each char is 'A' to 'Z'; a length
			// of 0 yields an empty string.
			array[i] = Convert.ToChar(UnityEngine.Random.Range(65, 91));
		}
		return new string(array);
	}

	/// <summary>
	/// Moves to the nearest captured log below the current index, wrapping from 0 to
	/// GetMaxLogIndex; with no current log the scan starts at 0. If the downward scan finds
	/// nothing, it falls back to the log at the max index. For example, current 4 with captured
	/// {1,6} scans 3, 2, 1 and picks 1.
	/// </summary>
	private void GoBackOneLog()
	{
		if (this.Ship == null)
		{
			return;
		}
		int num = 0;
		if (this.CurrentLog != null)
		{
			if (this.CurrentLog.LogIndex > 0)
			{
				num = (int)(this.CurrentLog.LogIndex - 1);
			}
			else
			{
				num = (int)this.Ship.GetMaxLogIndex();
			}
		}
		while (num >= 0)
		{
			if (this.Ship.IsLogOfIndex_Captured((byte)num))
			{
				this.CurrentLog = PLAbyssLog.GetLogOfID((byte)num);
				this.PageID = 0;
				return;
			}
			num--;
		}
		this.CurrentLog = PLAbyssLog.GetLogOfID(this.Ship.GetMaxLogIndex());
		this.PageID = 0;
	}

	/// <summary>
	/// Scans upward from current + 1, or from 0 when there is no current log or it is at the max
	/// index; if nothing is found, it falls back to the log at GetMinLogIndex. For example, current
	/// 6 with max 6 and captured {1,6} restarts at 0 and picks 1.
	/// </summary>
	private void GoUpOneLog()
	{
		if (this.Ship == null)
		{
			return;
		}
		int num = 0;
		if (this.CurrentLog != null && this.CurrentLog.LogIndex < this.Ship.GetMaxLogIndex())
		{
			num = (int)(this.CurrentLog.LogIndex + 1);
		}
		while (num <= (int)this.Ship.GetMaxLogIndex())
		{
			if (this.Ship.IsLogOfIndex_Captured((byte)num))
			{
				this.CurrentLog = PLAbyssLog.GetLogOfID((byte)num);
				this.PageID = 0;
				return;
			}
			num++;
		}
		this.CurrentLog = PLAbyssLog.GetLogOfID(this.Ship.GetMinLogIndex());
		this.PageID = 0;
	}

	/// <summary>
	/// Revealed content words, keyed by GetWordKeyFromIndexAndPage with the word's tier 0–3 as
	/// value. Entries are only added, so revealed words stay revealed across log switches.
	/// </summary>
	private Dictionary<int, float> WordMappingsContent = new Dictionary<int, float>();

	/// <summary>
	/// Revealed title words, same key and value scheme as the content dictionary.
	/// </summary>
	private Dictionary<int, float> WordMappingsTitles = new Dictionary<int, float>();

	public PLAbyssShipInfo Ship;

	private GameObject TranslatorBG;

	private Image TranslatorBGImage;

	private Text Title_InProgress;

	private Text Title_Completed;

	private Text Text_InProgress;

	private Text Text_Completed;

	private Text ContentLabel_LogFiles;

	private Button LogGoBackOne;

	private Button LogGoUpOne;

	public int LogID;

	/// <summary>
	/// Index into CurrentLog.ContentByPage; reset to 0 on every log change.
	/// </summary>
	private int PageID;

	private int cachedPageID;

	/// <summary>
	/// Log on display; set by capture in Update and by the arrow buttons, null until the first of
	/// these.
	/// </summary>
	private PLAbyssLog CurrentLog;

	private float LastAddWordMappingsTime;

	/// <summary>
	/// Time.time of the last word reveal; drives the 1.2 s sound window in Update.
	/// </summary>
	private float LastSFXPlayedTime;

	private PLAmbientSFXControl SFXControl;

	/// <summary>
	/// Seconds accumulated in Update; the achievement check waits until this passes 25.
	/// </summary>
	private float Lifetime;

	private bool TriggeredAllDataAchievement;
}
