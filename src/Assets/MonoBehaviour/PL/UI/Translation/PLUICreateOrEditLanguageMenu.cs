/*
 * Edits a translation that lives either in a local folder or as an installed Steam Workshop item.
 * SetLanguageToEdit stores the language and fills the fields: for both kinds it reads the version
 * and layout direction from version.xml, and for Workshop items it also lists the files in the
 * content folder. When Steam is available it starts an asynchronous thumbnail download, and
 * DownloadCompleted turns the result into a texture. That download needs the CallResult created in
 * OnEnable, so the menu must be enabled before a language is set. Delete and the file upgrade go
 * through confirmation menus that call ConfirmedDelete and PerformLangFileUpdate back.
 * SubmitChanges pushes title, description, content folder, visibility and preview to Steam.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using System.Windows.Forms;
using Application = UnityEngine.Application;

public class PLUICreateOrEditLanguageMenu : PLUIMenu
{
	public static PLUICreateOrEditLanguageMenu Instance;

	/// <summary>
	/// Set only through SetLanguageToEdit. Every action below assumes it is not null.
	/// </summary>
	private UGCLanguage LanguageToEdit;

	/// <summary>
	/// Text of the confirmation dialog that UpdateLangFiles opens before upgrading the files.
	/// </summary>
	public static string ConfirmLangUpgradeMessage = "In-Place Language File Update\n\nUpgrades the files in the content folder to match the latest translation layout while keeping your translations intact. We recommend backing up your translations before upgrading in case of any issues!";

	private const uint SteamAppIdPlaceholder = 0u;

	public InputField Title;

	public InputField Desc;

	public InputField Content;

	public PLUI_Dropdown TargetLanguage;

	public InputField ThumbnailPath;

	public RawImage Thumbnail;

	public GameObject WindowsOpenExplorerToContentButton;

	public GameObject WindowsSelectThumbnailFileButton;

	public GameObject UpgradeLanguageFilesBtn;

	public Text ContentInfo;

	public Toggle Public;

	public Toggle RightToLeft;

	/// <summary>
	/// Created once in OnEnable and reused, so it survives the menu being disabled and enabled
	/// again.
	/// </summary>
	private CallResult<RemoteStorageDownloadUGCResult_t> DownloadThumbnail_CallResult;


	public void Close()
	{
		PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
	}

	public void UpdateLangFiles()
	{
		// PerformLangFileUpdate is passed as the callback, so nothing changes on disk here.
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLConfirmActionMenu(ConfirmLangUpgradeMessage, PerformLangFileUpdate));
	}

	public static void UpdateLocalLang(UGCLanguage LanguageToEdit)
	{
		// Rewrites translation.tsv in the language folder, then replaces version.xml with the copy
		// bundled with the game.
		PLLocalize.Instance.UpdateLangFile(LanguageToEdit.Local_Path, "translation.tsv", LanguageToEdit);
		// File.Copy without overwrite throws if the target exists, so the old file is deleted
		// first. File.Delete does not throw if the file is missing.
		File.Delete(LanguageToEdit.Local_Path + "/version.xml");
		string text = Application.dataPath + "/StreamingAssets/LanguageDataFiles/version.xml";
		File.Copy(text, LanguageToEdit.Local_Path + "/version.xml");
		float fileVersion = -1f;
		PLLocalize.TryGetVersionFromFile(text, out fileVersion);
		// Local_Version takes whatever TryGetVersionFromFile writes for the bundled file; its
		// success flag is not checked.
		LanguageToEdit.Local_Version = fileVersion;
	}

	/// <summary>
	/// Local languages also get Local_Version refreshed. Workshop items only have their installed
	/// folder rewritten, and nothing happens if the item is not installed or its folder cannot be
	/// found.
	/// </summary>
	public void PerformLangFileUpdate()
	{
		if (LanguageToEdit.Local)
		{
			UpdateLocalLang(LanguageToEdit);
			PLGlobal.SafeGameObjectSetActive(UpgradeLanguageFilesBtn, false);
			return;
		}
		EItemState itemState = (EItemState)SteamUGC.GetItemState(LanguageToEdit.m_nPublishedFileId);
		if (itemState.HasFlag(EItemState.k_EItemStateInstalled))
		{
			ulong punSizeOnDisk;
			string pchFolder;
			// Buffer size for the folder path that Steam writes.
			uint pchFolderSize = 260u;
			uint punTimeStamp;
			if (SteamUGC.GetItemInstallInfo(LanguageToEdit.m_nPublishedFileId, out punSizeOnDisk, out pchFolder, pchFolderSize, out punTimeStamp))
			{
				PLLocalize.Instance.UpdateLangFile(pchFolder, "translation.tsv", LanguageToEdit);
				File.Delete(pchFolder + "/version.xml");
				File.Copy(Application.dataPath + "/StreamingAssets/LanguageDataFiles/version.xml", pchFolder + "/version.xml");
			}
		}
		// The upgrade button is hidden in every case, including when the Workshop item was not
		// installed.
		PLGlobal.SafeGameObjectSetActive(UpgradeLanguageFilesBtn, false);
	}

	public void Delete()
	{
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLConfirmActionMenu("Are you sure you want to delete your language? This can't be undone.", ConfirmedDelete));
	}

	/// <summary>
	/// Removes a Workshop item through Steam, or recursively deletes the whole local folder, and
	/// then closes the menu.
	/// </summary>
	public void ConfirmedDelete()
	{
		if (!LanguageToEdit.Local)
		{
			SteamUGC.DeleteItem(LanguageToEdit.m_nPublishedFileId);
		}
		else
		{
			Directory.Delete(LanguageToEdit.Local_Path, true);
		}
		PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
	}

	public void SubmitChanges()
	{
		// Local languages have no metadata to save, so the menu just closes.
		if (LanguageToEdit.Local)
		{
			PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
			return;
		}
		EItemState itemState = (EItemState)SteamUGC.GetItemState(LanguageToEdit.m_nPublishedFileId);
		if (itemState.HasFlag(EItemState.k_EItemStateInstalled))
		{
			ulong punSizeOnDisk;
			string pchFolder;
			uint pchFolderSize = 260u;
			uint punTimeStamp;
			// If the item is not installed or its folder cannot be found, nothing is submitted and
			// the menu stays open.
			if (SteamUGC.GetItemInstallInfo(LanguageToEdit.m_nPublishedFileId, out punSizeOnDisk, out pchFolder, pchFolderSize, out punTimeStamp))
			{
				// The direction flag is written into the installed folder before the update
				// starts, so the content upload carries it.
				PLLocalize.SetLTRInFile(pchFolder + "/version.xml", !RightToLeft.isOn);
				PublishedFileId_t nPublishedFileId = LanguageToEdit.m_nPublishedFileId;
				UnityEngine.Debug.Log("StartItemUpdate " + nPublishedFileId.m_PublishedFileId);
				UGCUpdateHandle_t handle = SteamUGC.StartItemUpdate(new AppId_t(SteamAppIdPlaceholder), nPublishedFileId);
				SteamUGC.SetItemTitle(handle, Title.text);
				// Content holds the install folder that FillUIFromLanguageToEdit placed there,
				// unless the user edited it.
				SteamUGC.SetItemContent(handle, Content.text);
				SteamUGC.SetItemDescription(handle, Desc.text);
				if (Public.isOn)
				{
					SteamUGC.SetItemVisibility(handle, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic);
					// The cached visibility is updated at once, without waiting for the update to
					// finish.
					LanguageToEdit.m_eVisibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic;
				}
				else
				{
					SteamUGC.SetItemVisibility(handle, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate);
					LanguageToEdit.m_eVisibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate;
				}
				// An empty path keeps the item's existing preview image. FillUIFromLanguageToEdit
				// clears this field, so a thumbnail is uploaded only after a new file is chosen.
				if (ThumbnailPath.text != "")
				{
					SteamUGC.SetItemPreview(handle, ThumbnailPath.text);
				}
				UnityEngine.Debug.Log("SubmitItemUpdate " + Content.text);
				PLLocalize.Instance.SubmitItemUpdates(handle, "Change notes");
				PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
			}
		}
	}

	public void BrowseContentFolder()
	{
		try
		{
			if (Content.text != "")
			{
				// Quotes are removed and the path is wrapped in new ones, so a path with spaces
				// arrives as one argument. For example, C:\a b becomes /open,"C:\a b".
				Process.Start("explorer.exe", "/open,\"" + Content.text.Replace("\"", "") + "\"");
			}
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.Log(ex.Message);
		}
	}

	/// <summary>
	/// Stores the chosen file name in ThumbnailPath for SubmitChanges to upload. Failures are only
	/// logged.
	/// </summary>
	public void SelectThumbnailFile()
	{
		try
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = "jpg files (*.jpg)|*.jpg|png files (*.png)|*.png";
			DialogResult dialogResult = openFileDialog.ShowDialog();
			if (dialogResult.HasFlag(DialogResult.OK))
			{
				ThumbnailPath.text = openFileDialog.FileName;
			}
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.Log(ex.Message);
		}
	}

	public void OpenInWorkshop()
	{
		string text = "steam://url/CommunityFilePage/";
		PublishedFileId_t nPublishedFileId = LanguageToEdit.m_nPublishedFileId;
		// Opens the item's Workshop page in the Steam overlay, using its numeric id.
		SteamFriends.ActivateGameOverlayToWebPage(text + nPublishedFileId.m_PublishedFileId, EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
	}

	public void SetLanguageToEdit(UGCLanguage inLang)
	{
		LanguageToEdit = inLang;
		FillUIFromLanguageToEdit();
	}

	private void FillUIFromLanguageToEdit()
	{
		Title.text = LanguageToEdit.m_rgchTitle;
		Desc.text = LanguageToEdit.m_rgchDescription;
		// Content and ThumbnailPath are cleared, so values from a previously edited language do
		// not carry over.
		Content.text = "";
		ThumbnailPath.text = "";
		Public.isOn = LanguageToEdit.m_eVisibility == ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic;
		// Defaults to left-to-right when no layout value is read from a version file.
		bool language_ltr_layout = true;
		// The old texture is cleared first so a stale image is not shown while the new download is
		// pending.
		Thumbnail.texture = null;
		if (PLNetworkManager.Instance.IsLoggedIntoSteam_And_SteamworksIsSetup())
		{
			// The result arrives later through DownloadCompleted. The call throws if OnEnable has
			// not yet created the CallResult.
			SteamAPICall_t handle = SteamRemoteStorage.UGCDownload(LanguageToEdit.m_hPreviewFile, 10u);
			DownloadThumbnail_CallResult.Set(handle, DownloadCompleted);
		}
		PLGlobal.SafeGameObjectSetActive(UpgradeLanguageFilesBtn, false);
		StringBuilder stringBuilder = new StringBuilder();
		if (LanguageToEdit.Local)
		{
			// A missing or unreadable version counts as 0, so the upgrade button is offered
			// whenever the current version is higher. For example, 1.2 in the file against a
			// current 1.3 shows it.
			if (!PLLocalize.TryGetVersionFromFile(LanguageToEdit.Local_Path + "/version.xml", out var version))
			{
				version = 0f;
			}
			UnityEngine.Debug.Log("versionInFile: " + version.ToString("0.000"));
			PLLocalize.TryGetLTRFromFile(LanguageToEdit.Local_Path + "/version.xml", out language_ltr_layout);
			if (version < PLLocalize.LanguageVersionCurrent)
			{
				PLGlobal.SafeGameObjectSetActive(UpgradeLanguageFilesBtn, true);
			}
			stringBuilder.AppendLine("Local language");
		}
		else
		{
			// Set as soon as the install folder is found, so the error line below appears only
			// when the item is not installed or its folder cannot be found.
			bool got_at_least_one_content_file = false;
			EItemState itemState = (EItemState)SteamUGC.GetItemState(LanguageToEdit.m_nPublishedFileId);
			if (itemState.HasFlag(EItemState.k_EItemStateInstalled))
			{
				ulong punSizeOnDisk;
				string text;
				uint pchFolderSize = 260u;
				uint punTimeStamp;
				if (SteamUGC.GetItemInstallInfo(LanguageToEdit.m_nPublishedFileId, out punSizeOnDisk, out text, pchFolderSize, out punTimeStamp))
				{
					Content.text = text;
					got_at_least_one_content_file = true;
					if (!PLLocalize.TryGetVersionFromFile(text + "/version.xml", out var version2))
					{
						version2 = 0f;
					}
					UnityEngine.Debug.Log("versionInFile: " + version2.ToString("0.000"));
					PLLocalize.TryGetLTRFromFile(text + "/version.xml", out language_ltr_layout);
					if (version2 < PLLocalize.LanguageVersionCurrent)
					{
						PLGlobal.SafeGameObjectSetActive(UpgradeLanguageFilesBtn, true);
					}
					// Lists the content folder as name, size and modification time separated by
					// tabs, and shows the result in ContentInfo.
					string[] files = Directory.GetFiles(Content.text);
					foreach (string path in files)
					{
						try
						{
							DateTime lastWriteTime = File.GetLastWriteTime(path);
							// Size is bytes / 1024 / 1024. For example, 1,572,864 bytes shows as
							// 1.50 MB. The whole file is read just to measure it.
							float num = (float)File.ReadAllBytes(path).Length / 1024f / 1024f;
							stringBuilder.Append(Path.GetFileName(path));
							stringBuilder.Append('\t');
							stringBuilder.Append(num.ToString("0.00"));
							stringBuilder.Append(" MB\t");
							stringBuilder.Append(lastWriteTime);
							stringBuilder.Append('\t');
							stringBuilder.AppendLine();
						}
						catch (Exception)
						{
							stringBuilder.AppendLine(Path.GetFileName(path) + ": issue reading language file!");
						}
					}
				}
			}
			if (!got_at_least_one_content_file)
			{
				stringBuilder.AppendLine("Error: No content in content folder!");
			}
		}
		ContentInfo.text = stringBuilder.ToString();
		// The toggle shows right-to-left, so it is the inverse of the flag read from the file.
		RightToLeft.isOn = !language_ltr_layout;
	}

	public void DownloadCompleted(RemoteStorageDownloadUGCResult_t result, bool ioFailure)
	{
		UnityEngine.Debug.Log("OnDownloadPreview   " + result.m_eResult);
		if (result.m_eResult == EResult.k_EResultOK)
		{
			byte[] array = new byte[result.m_nSizeInBytes];
			// The texture is used only when the read returns exactly the expected byte count.
			if (SteamRemoteStorage.UGCRead(result.m_hFile, array, result.m_nSizeInBytes, 0u, EUGCReadAction.k_EUGCRead_ContinueReadingUntilFinished) == result.m_nSizeInBytes)
			{
				UnityEngine.Debug.Log("read whole preview");
				// The 2x2 size is a starting size; LoadImage resizes the texture to the decoded
				// image.
				Texture2D texture2D = new Texture2D(2, 2);
				ImageConversion.LoadImage(texture2D, array);
				Thumbnail.texture = texture2D;
			}
			else
			{
				UnityEngine.Debug.Log("failed to read whole preview");
			}
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// The file-browser buttons are only switched on here, on Windows, and are not switched off
		// on other platforms.
		if (Application.platform.HasFlag(RuntimePlatform.WindowsEditor) || Application.platform.HasFlag(RuntimePlatform.WindowsPlayer))
		{
			WindowsOpenExplorerToContentButton.SetActive(value: true);
			WindowsSelectThumbnailFileButton.SetActive(value: true);
		}
		// Instance is set on enable rather than in Awake, so it points at the most recently
		// enabled menu.
		Instance = this;
		if (DownloadThumbnail_CallResult == null)
		{
			DownloadThumbnail_CallResult = CallResult<RemoteStorageDownloadUGCResult_t>.Create();
		}
	}
}
