/*
 * Runs voice chat through the native ts3client library and keeps it in step with the saved
 * options. A long-lived coroutine compares the "VoiceChatEnabled" option and the voice server for
 * the current Photon region with what is running. On a change it either starts the library (init,
 * connection handler, audio devices, a stored per-server identity, then the connection) or tears
 * it all down. While connected, TeamSpeakUpdate runs every frame: it sets playback volume, fetches
 * the client ID, creates or joins the room's channel, and refreshes devices, clients and channels
 * on timers. Device choices are saved by name, failures are time-stamped per device ID, and native
 * buffers are copied into managed strings before being freed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class PLVoiceChatManager : MonoBehaviour
{
	/// <summary>
	/// Reads only the saved option and compares it with "1"; it does not look at TS_IsFullyStarted,
	/// so it returns true while the connection is still coming up or has failed.
	/// </summary>
	public bool GetIsFullyStarted()
	{
		return PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("VoiceChatEnabled") == "1";
	}

	/// <summary>
	/// Publishes this component as the static Instance; if several exist, the last one to wake
	/// replaces the others.
	/// </summary>
	private void Awake()
	{
		PLVoiceChatManager.Instance = this;
	}

	/// <summary>
	/// Seconds since the last device refresh. After ForceUpdateDevicesSoon zeroes the timestamp,
	/// this equals Time.time, which pushes the refresh checks in TeamSpeakUpdate past their
	/// thresholds.
	/// </summary>
	public float TimeSinceDevicesUpdated()
	{
		return Time.time - this.LastDeviceUpdateTime;
	}

	/// <summary>
	/// Polls once per frame for as long as the application plays. Each frame it re-reads the
	/// desired state and performs at most one start or one teardown. Because the start path spreads
	/// its native calls over several timed yields, the per-frame update methods below cannot run
	/// until that sequence finishes.
	/// </summary>
	private IEnumerator ControlledTeamSpeakStart()
	{
		yield return new WaitForSeconds(1f);
		// These locals outlive single iterations: currentVCSIP holds the server the live
		// connection points at, and the two flags let a retried start skip steps that already
		// succeeded.
		string currentVCSIP = "";
		bool hasInitClientLib = false;
		bool hasServerConnectionHandler = false;
		// Yielding this plain int makes Unity resume the coroutine on the next frame.
		int endOfFrame = 0;
		while (Application.isPlaying)
		{
			bool shouldBeStarted = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("VoiceChatEnabled") == 1;
			// When no server is known for the region, the whole frame is skipped, including both
			// update methods.
			VoiceChatServer vcs = PLNetworkManager.Instance.GetVCSForRegion(PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PhotonRegion"));
			if (vcs != null)
			{
				// A transition is needed when the desired and running states differ, or when
				// running while the region's server IP changed or the server object asks for a
				// restart.
				if (this.TS_IsStarted != shouldBeStarted || (this.TS_IsStarted && (vcs.IP != currentVCSIP || vcs.NeedsRestart)))
				{
					// Restart case: forcing shouldBeStarted to false makes this pass take the
					// teardown branch. On the next frame TS_IsStarted is false while the option
					// still says 1, so a fresh start runs against the new vcs.IP.
					if (this.TS_IsStarted && (vcs.IP != currentVCSIP || vcs.NeedsRestart))
					{
						Debug.Log("VCS Restart");
						vcs.NeedsRestart = false;
						shouldBeStarted = false;
					}
					// Marked as started before the slow sequence below. A failure later in that
					// sequence does not clear it, except when no playback device opens.
					this.TS_IsStarted = shouldBeStarted;
					if (shouldBeStarted)
					{
						yield return new WaitForSeconds(0.5f);
						uint result = 0U;
						// On a nonzero init result the flag stays false, so the next start attempt
						// tries again. The remaining steps of this pass still run.
						if (!hasInitClientLib)
						{
							IntPtr versionPtr;
							PLVoiceChatManager.ts3client_getClientLibVersion(out versionPtr);
							Marshal.PtrToStringAnsi(versionPtr);
							ClientUIFunctions functions = default(ClientUIFunctions);
							ClientUIFunctionsRare functionsRare = default(ClientUIFunctionsRare);
							// The callback table goes to Init by reference and is then handed to
							// the native init. The rare-callback table stays at its default value.
							TeamSpeakCallbacks.Init(ref functions);
							PLVoiceChatManager.ts3client_setLogVerbosity(4);
							string resourcesFolder = "";
							// The resource path is the working directory plus a fixed data folder,
							// joined with backslashes.
							resourcesFolder = System.IO.Directory.GetCurrentDirectory() + "\\PULSAR_LostColony_Data\\";
							Debug.Log("resourcesFolder: " + resourcesFolder);
							result = PLVoiceChatManager.ts3client_initClientLib(ref functions, ref functionsRare, 1, null, resourcesFolder);
							Debug.Log("ts3client_initClientLib: " + result);
							if (result == 0U)
							{
								hasInitClientLib = true;
							}
							yield return new WaitForSeconds(1f);
						}
						if (!hasServerConnectionHandler)
						{
							ulong connectionHandlerOut;
							// The handler ID is stored only on success. On failure,
							// connectionHandlerID keeps its earlier value, which is zero before
							// any successful spawn.
							result = PLVoiceChatManager.ts3client_spawnNewServerConnectionHandler(0, out connectionHandlerOut);
							Debug.Log("ts3client_spawnNewServerConnectionHandler: " + result.ToString() + "    connectionHandler: " + this.connectionHandlerID.ToString());
							if (result == 0U)
							{
								this.connectionHandlerID = connectionHandlerOut;
								hasServerConnectionHandler = true;
							}
							yield return new WaitForSeconds(1f);
						}
						// Each list is rebuilt before its matching Open call, because
						// OpenCorrect*Device matches the saved name against AllCaptureDevices or
						// AllPlaybackDevices.
						this.UpdateCaptureDeviceList();
						this.OpenCorrectCaptureDevice();
						yield return new WaitForSeconds(1f);
						this.UpdatePlaybackDeviceList();
						this.OpenCorrectPlaybackDevice();
						yield return new WaitForSeconds(1f);
						// Starts the 30-second device-refresh clock that TeamSpeakUpdate checks.
						this.LastDeviceUpdateTime = Time.time;
                        Debug.Log("pre ts3client_createIdentity");
						string targetServerIP = vcs.IP;
						string identityKey = "TS_Identity_" + targetServerIP;
						// A missing entry makes the library create an identity, which is then
						// persisted. Later starts against the same IP reuse the stored string.
						if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue(identityKey) == "")
						{
							IntPtr identityPtr;
							result = PLVoiceChatManager.ts3client_createIdentity(out identityPtr);
							Debug.Log("ts3client_createIdentity: " + result);

							// The native string is copied into a managed one before
							// ts3client_freeMemory releases the buffer. Reordering these steps
							// would read freed memory.
							this.IdentityString = string.Copy(Marshal.PtrToStringAnsi(identityPtr));
							PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue(identityKey, this.IdentityString);
							PLVoiceChatManager.ts3client_freeMemory(identityPtr);
						}
						else {
							this.IdentityString = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue(identityKey);
						}
                        
						yield return new WaitForSeconds(1f);
						// The connection is attempted only when a playback device is recorded as
						// open; "Default" counts as open. Otherwise TS_IsStarted is cleared and,
						// after a 2 s pause, the next frames run the start sequence again.
						if (this.currentPlaybackDeviceID != "")
						{
							try
							{
								// The nickname is a random integer from 0 to 99,999,999 in text
								// form, because Random.Range excludes its int maximum. No default
								// channel is given.
								result = PLVoiceChatManager.ts3client_startConnection(this.connectionHandlerID, this.IdentityString, targetServerIP, 9987U, UnityEngine.Random.Range(0, 100000000).ToString(), null, "", "secret");
								Debug.Log("ts3client_startConnection: " + result);
								// A new connection invalidates per-connection state. The client ID
								// must be fetched again, no channel is joined yet, and
								// float.MinValue lets the client-list refresh run at its first
								// chance.
								if (result == 0U)
								{
									currentVCSIP = targetServerIP;
									this.TS_IsFullyStarted = true;
									this.hasSetupClientID = false;
									this.MyChannel = null;
									this.LastMyChannelUpdateTime = float.MinValue;
								}
							}
							catch
							{
								Debug.Log("ts3client_startConnection Exception");
							}
							if (this.TS_IsFullyStarted)
							{
								Debug.Log("ts3client running");
							}
						}
						else
						{
							Debug.Log("TS3 failed to start");
							this.TS_IsStarted = false;
							yield return new WaitForSeconds(2f);
						}
					}
					// Teardown closes both devices, forgets the channel, then stops the
					// connection, destroys the handler and finally destroys the library. Both
					// flags are reset, so the next start repeats every init step.
					if (!shouldBeStarted)
					{
						this.TS_IsFullyStarted = false;
						hasServerConnectionHandler = false;
						hasInitClientLib = false;
						this.ClosePreviousCaptureDevice();
						this.ClosePreviousPlaybackDevice();
						this.RequestMyChannelDelete_WhenLeaving();
						PLVoiceChatManager.ts3client_stopConnection(this.connectionHandlerID, "leaving");
						PLVoiceChatManager.ts3client_destroyServerConnectionHandler(this.connectionHandlerID);
						PLVoiceChatManager.ts3client_destroyClientLib();
						Debug.Log("ts3client_stopConnection");
					}
				}
				// Runs every frame that has a server, after any transition in the same frame.
				if (this.TS_IsFullyStarted)
				{
					this.TeamSpeakUpdate();
				}
				else
				{
					this.TeamSpeakNotStartedUpdate();
				}
			}
			yield return endOfFrame;
		}
		yield break;
	}

	/// <summary>
	/// Runs only on the master client, in an online room, at most once per 20 s. It sends the
	/// "CreateTSRoom" RPC to exactly one player: the first in AllPlayers that is remote, verified
	/// and has TS_ValidClientID set. The early return limits each window to one RPC.
	/// </summary>
	private void TeamSpeakNotStartedUpdate()
	{
		if (PhotonNetwork.isMasterClient)
		{
			if (PhotonNetwork.room != null && !PhotonNetwork.offlineMode && PLNetworkManager.Instance.LocalPlayer != null && Time.time - this.LastChannelCreateTime > 20f)
			{
				foreach (PLPlayer pluserver in PLServer.Instance.AllPlayers)
				{
					if (pluserver != null && pluserver.GetPhotonPlayer() != null && pluserver.GetPhotonPlayer().Verified && pluserver.TS_ValidClientID && pluserver != PLNetworkManager.Instance.LocalPlayer)
					{
						this.LastChannelCreateTime = Time.time;
						Debug.Log("RPC(CreateTSRoom)");
						PLServer.Instance.photonView.RPC("CreateTSRoom", pluserver.GetPhotonPlayer(), new object[0]);
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets UsePulseAudioOverride when the exact argument "-ts-use-pulse-audio" appears anywhere on
	/// the command line. Nothing here ever clears it.
	/// </summary>
	private void Start()
	{
		string[] commandLineArgs = Environment.GetCommandLineArgs();
		foreach (string arg in commandLineArgs)
		{
			if (arg == "-ts-use-pulse-audio")
			{
				this.UsePulseAudioOverride = true;
			}
		}
	}

	/// <summary>
	/// Adds a " - " separator after the saved region, so "eu" becomes "eu - ".
	/// </summary>
	private string GetCurrentRegionPrefix()
	{
		return PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PhotonRegion") + " - ";
	}

	/// <summary>
	/// Lifetime accumulates unscaled time, so a changed timeScale does not alter the 15 s first-run
	/// check. Every cached voice client is aged the same way.
	/// </summary>
	private void Update()
	{
		Lifetime += Time.unscaledDeltaTime;
		foreach (PLVoiceClientInfo pluginfo in AllVisibleClients)
		{
			if (pluginfo != null)
			{
				pluginfo.Lifetime += Time.unscaledDeltaTime;
			}
		}
		// Runs once, after 15 s and once the options file has loaded. The activation menu appears
		// only if the flag is not 1. The flag is then set to "1" in every case, so the menu never
		// shows again.
		if (!this.checkedIfVoiceChatFirstTimeSetupCompleted && Lifetime > 15f && PLXMLOptionsIO.Instance != null && PLXMLOptionsIO.Instance.HasLoadedFromFile)
		{
			if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("VoiceChatFirstTimeSetupCompleted") != 1)
			{
				PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLVoiceChatActivationMenu());
			}
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("VoiceChatFirstTimeSetupCompleted", "1");
			this.checkedIfVoiceChatFirstTimeSetupCompleted = true;
		}
		if (!this.startedTS && Lifetime > 0.1f)
		{
			this.startedTS = true;
		}
		// The Photon voice auto-connect setting follows the same "VoiceChatEnabled" option, and it
		// is rewritten every frame.
		bool autoConnect = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("VoiceChatEnabled") == 1;
		PhotonVoiceSettings.Instance.AutoConnect = autoConnect;
	}

	/// <summary>
	/// The list is cleared first, so any failure below leaves it empty. The mode string is copied
	/// and then freed before it is used to query devices.
	/// </summary>
	private void UpdatePlaybackDeviceList()
	{
		AllPlaybackDevices.Clear();
		IntPtr deviceList;
		uint result = PLVoiceChatManager.ts3client_getDefaultPlayBackMode(out this.defaultPlaybackMode);
		if (result != 0U)
		{
			Debug.Log("ts3client_getDefaultPlayBackMode returned " + result);
		}
		else
		{
			string mode = string.Copy(Marshal.PtrToStringAnsi(this.defaultPlaybackMode));
			PLVoiceChatManager.ts3client_freeMemory(this.defaultPlaybackMode);
			result = PLVoiceChatManager.ts3client_getPlaybackDeviceList(mode, out deviceList);
			if (result == 0U)
			{
				int index = 0;
				// The native result is a null-terminated array of entry pointers. Each entry holds
				// a name pointer at offset 0 and an ID pointer one pointer-width later; on 64-bit,
				// entry i sits at byte i*8 and its ID pointer at byte 8. Both strings and the
				// entry are freed once copied, and the array is freed after the loop.
				for (;;)
				{
					IntPtr deviceEntry = Marshal.ReadIntPtr(deviceList, index * IntPtr.Size);
					if (deviceEntry == IntPtr.Zero)
					{
						break;
					}
					IntPtr namePtr = Marshal.ReadIntPtr(deviceEntry, 0);
					IntPtr idPtr = Marshal.ReadIntPtr(deviceEntry, IntPtr.Size);
					string name = Marshal.PtrToStringAnsi(namePtr);
					string id = Marshal.PtrToStringAnsi(idPtr);
					// Playback devices reuse the CaptureDeviceInfo type.
					PLVoiceChatManager.CaptureDeviceInfo captureDeviceInfo = new PLVoiceChatManager.CaptureDeviceInfo();
					captureDeviceInfo.Name = name;
					captureDeviceInfo.ID = id;

					AllPlaybackDevices.Add(captureDeviceInfo);
					PLVoiceChatManager.ts3client_freeMemory(namePtr);
					PLVoiceChatManager.ts3client_freeMemory(idPtr);
					PLVoiceChatManager.ts3client_freeMemory(deviceEntry);
					index++;
				}
				PLVoiceChatManager.ts3client_freeMemory(deviceList);
			}
			else
			{
				Debug.Log("ts3client_getPlaybackDeviceList returned " + result);
			}
		}
	}

	/// <summary>
	/// Same walk as UpdatePlaybackDeviceList, using the capture mode and capture device list. It
	/// rebuilds AllCaptureDevices from empty on every call.
	/// </summary>
	private void UpdateCaptureDeviceList()
	{
		AllCaptureDevices.Clear();
		IntPtr deviceList;
		uint result = PLVoiceChatManager.ts3client_getDefaultCaptureMode(out this.defaultCaptureMode);
		if (result != 0U)
		{
			Debug.Log("ts3client_getDefaultCaptureMode returned " + result);
		}
		else
		{
			string mode = string.Copy(Marshal.PtrToStringAnsi(this.defaultCaptureMode));
			PLVoiceChatManager.ts3client_freeMemory(this.defaultCaptureMode);
			result = PLVoiceChatManager.ts3client_getCaptureDeviceList(mode, out deviceList);
			if (result == 0U)
			{
				int index = 0;
				for (;;)
				{
					IntPtr deviceEntry = Marshal.ReadIntPtr(deviceList, index * IntPtr.Size);
					if (deviceEntry == IntPtr.Zero)
					{
						break;
					}
					IntPtr namePtr = Marshal.ReadIntPtr(deviceEntry, 0);
					IntPtr idPtr = Marshal.ReadIntPtr(deviceEntry, IntPtr.Size);
					string name = Marshal.PtrToStringAnsi(namePtr);
					string id = Marshal.PtrToStringAnsi(idPtr);
					PLVoiceChatManager.CaptureDeviceInfo captureDeviceInfo = new PLVoiceChatManager.CaptureDeviceInfo();
					captureDeviceInfo.Name = name;
					captureDeviceInfo.ID = id;
					AllCaptureDevices.Add(captureDeviceInfo);
					PLVoiceChatManager.ts3client_freeMemory(namePtr);
					PLVoiceChatManager.ts3client_freeMemory(idPtr);
					PLVoiceChatManager.ts3client_freeMemory(deviceEntry);
					index++;
				}
				PLVoiceChatManager.ts3client_freeMemory(deviceList);
			}
			else
			{
				Debug.Log("ts3client_getCaptureDeviceList returned " + result);
			}
		}
	}

	/// <summary>
	/// An empty ID means no capture device is open, so close is not called. Clearing the ID is what
	/// makes the start coroutine, the fallback in OpenCorrectCaptureDevice and the 5 s retry in
	/// TeamSpeakUpdate treat capture as missing.
	/// </summary>
	private void ClosePreviousCaptureDevice()
	{
		if (this.currentCaptureDeviceID != "")
		{
			PLVoiceChatManager.ts3client_closeCaptureDevice(this.connectionHandlerID);
			this.currentCaptureDeviceID = "";
		}
	}

	/// <summary>
	/// Stores a new capture choice and asks for a device pass soon. Identical values are ignored.
	/// Values within 5 s of OpenCorrectCaptureDevice resetting the option to "Default" are also
	/// ignored, so a caller repeating the old choice cannot immediately restore a device that just
	/// failed.
	/// </summary>
	public void ExternalUpdateCaptureDeviceID(string id)
	{
		if (Time.time - this.LastCaptureDeviceResetIDTIme > 5f && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("CaptureDeviceID") != id)
		{
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("CaptureDeviceID", id);
			this.ForceUpdateDevicesSoon();
		}
	}

	/// <summary>
	/// Playback counterpart of ExternalUpdateCaptureDeviceID. It uses its own 5 s guard timestamp.
	/// </summary>
	public void ExternalUpdatePlaybackDeviceID(string id)
	{
		if (Time.time - this.LastPlaybackDeviceResetIDTIme > 5f && PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PlaybackDeviceID") != id)
		{
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("PlaybackDeviceID", id);
			this.ForceUpdateDevicesSoon();
		}
	}

	/// <summary>
	/// Zeroing the timestamp satisfies TeamSpeakUpdate's 30 s check once Time.time passes 30, or
	/// its 5 s check while a device is missing. The next connected frame then re-lists and reopens
	/// devices.
	/// </summary>
	public void ForceUpdateDevicesSoon()
	{
		this.LastDeviceUpdateTime = 0f;
	}

	/// <summary>
	/// The option holds a device Name, which is matched against AllCaptureDevices, while
	/// currentCaptureDeviceID holds the library's ID for the open device. An empty option or
	/// "Default" opens the default device once. In that branch the ID is set to "Default" before
	/// the open call, whatever that call returns.
	/// </summary>
	private void OpenCorrectCaptureDevice()
	{
		string savedDeviceName = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("CaptureDeviceID");
		uint result = 0U;
		if (string.IsNullOrEmpty(savedDeviceName) || savedDeviceName == "Default")
		{
			if (this.currentCaptureDeviceID != "Default")
			{
				this.ClosePreviousCaptureDevice();
				this.currentCaptureDeviceID = "Default";
				result = PLVoiceChatManager.ts3client_openCaptureDevice(this.connectionHandlerID, "", null);
				Debug.Log("ts3client_openCaptureDevice: " + result);
			}
		}
		else
		{
			result = PLVoiceChatManager.ts3client_getDefaultCaptureMode(out this.defaultCaptureMode);
			string mode = string.Copy(Marshal.PtrToStringAnsi(this.defaultCaptureMode));
			PLVoiceChatManager.ts3client_freeMemory(this.defaultCaptureMode);
			// Only devices whose Name matches and that are not already open are tried. A device
			// that failed within the last 60 s stops the whole loop, so other entries with the
			// same name are not tried either.
			if (result == 0U)
			{
				foreach (PLVoiceChatManager.CaptureDeviceInfo captureDeviceInfo in this.AllCaptureDevices)
				{
					if (captureDeviceInfo != null && captureDeviceInfo.Name == savedDeviceName && this.currentCaptureDeviceID != captureDeviceInfo.ID)
					{
						if (this.TimeSinceLastErrorOfSoundDeviceID(captureDeviceInfo.ID) < 60f)
						{
							break;
						}
						this.ClosePreviousCaptureDevice();
						// The default mode is tried first and an empty mode second. The previous
						// device is already closed at this point, so if both opens fail, nothing
						// is open.
						result = PLVoiceChatManager.ts3client_openCaptureDevice(this.connectionHandlerID, mode, captureDeviceInfo.ID);
						Debug.Log("ts3client_openCaptureDevice: " + result + "   " + captureDeviceInfo.Name + "  " + captureDeviceInfo.ID);
						if (result == 0U)
						{
							this.currentCaptureDeviceID = captureDeviceInfo.ID;
							break;
						}
						Debug.Log("Trying to open device with any mode " + captureDeviceInfo.ID);
						result = PLVoiceChatManager.ts3client_openCaptureDevice(this.connectionHandlerID, "", captureDeviceInfo.ID);
						Debug.Log("ts3client_openCaptureDevice: " + result + "   " + captureDeviceInfo.Name);
						if (result == 0U)
						{
							this.currentCaptureDeviceID = captureDeviceInfo.ID;
							break;
						}
						// Failure handling: the failed ID is time-stamped for the 60 s cooldown, a
						// refresh is requested, and the loop moves on to the next entry with the
						// same name.
						if (this.LastErrorTimeForDeviceOfID.ContainsKey(captureDeviceInfo.ID))
						{
							this.LastErrorTimeForDeviceOfID[captureDeviceInfo.ID] = Time.time;
						}
						else
						{
							this.LastErrorTimeForDeviceOfID.Add(captureDeviceInfo.ID, Time.time);
						}
						Debug.Log("Error opening capture device! " + captureDeviceInfo.Name + "  " + captureDeviceInfo.ID);
						this.LastDeviceUpdateTime = 0f;
					}
				}
			}
		}
		// When nothing is open, the saved choice falls back to "Default" and a refresh is forced,
		// so the next pass opens the default device. Example: "Headset" fails at t=50 and the
		// default opens. If "Headset" is chosen again before t=110, the cooldown breaks the loop
		// and the default stays open, because its ID is not empty.
		if (this.currentCaptureDeviceID == "")
		{
			Debug.Log("Setting XMLOptions.CaptureDeviceID to Default");
			this.LastCaptureDeviceResetIDTIme = Time.time;
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("CaptureDeviceID", "Default");
			this.LastDeviceUpdateTime = 0f;
		}
	}

	/// <summary>
	/// Playback counterpart of ClosePreviousCaptureDevice. The empty ID it leaves also blocks the
	/// connection in the start coroutine and skips the volume update.
	/// </summary>
	private void ClosePreviousPlaybackDevice()
	{
		if (this.currentPlaybackDeviceID != "")
		{
			PLVoiceChatManager.ts3client_closePlaybackDevice(this.connectionHandlerID);
			this.currentPlaybackDeviceID = "";
		}
	}

	/// <summary>
	/// Mirrors OpenCorrectCaptureDevice over AllPlaybackDevices and the "PlaybackDeviceID" option.
	/// It follows the same default, cooldown, two-mode retry and "Default" fallback rules.
	/// </summary>
	private void OpenCorrectPlaybackDevice()
	{
		string savedDeviceName = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("PlaybackDeviceID");
		uint result = 0U;
		if (string.IsNullOrEmpty(savedDeviceName) || savedDeviceName == "Default")
		{
			if (this.currentPlaybackDeviceID != "Default")
			{
				this.ClosePreviousPlaybackDevice();
				this.currentPlaybackDeviceID = "Default";
                result = PLVoiceChatManager.ts3client_openPlaybackDevice(this.connectionHandlerID, "", null);
				Debug.Log("ts3client_openPlaybackDevice: " + result);
			}
		}
		else
		{
			result = PLVoiceChatManager.ts3client_getDefaultPlayBackMode(out this.defaultPlaybackMode);
			string mode = string.Copy(Marshal.PtrToStringAnsi(this.defaultPlaybackMode));
			PLVoiceChatManager.ts3client_freeMemory(this.defaultPlaybackMode);
			if (result == 0U)
			{
				foreach (PLVoiceChatManager.CaptureDeviceInfo captureDeviceInfo in this.AllPlaybackDevices)
				{
					if (captureDeviceInfo != null && captureDeviceInfo.Name == savedDeviceName && this.currentPlaybackDeviceID != captureDeviceInfo.ID)
					{
						if (this.TimeSinceLastErrorOfSoundDeviceID(captureDeviceInfo.ID) < 60f)
						{
							break;
						}
						this.ClosePreviousPlaybackDevice();
						result = PLVoiceChatManager.ts3client_openPlaybackDevice(this.connectionHandlerID, mode, captureDeviceInfo.ID);
						Debug.Log("ts3client_openPlaybackDevice: " + result + "    " + captureDeviceInfo.Name + "  " + captureDeviceInfo.ID);
						if (result == 0U)
						{
							this.currentPlaybackDeviceID = captureDeviceInfo.ID;
							break;
						}
						Debug.Log("Trying to open device with any mode " + captureDeviceInfo.Name + "  " + captureDeviceInfo.ID);
						result = PLVoiceChatManager.ts3client_openPlaybackDevice(this.connectionHandlerID, "", captureDeviceInfo.ID);
						Debug.Log("ts3client_openPlaybackDevice: " + result);
						if (result == 0U)
						{
							this.currentPlaybackDeviceID = captureDeviceInfo.ID;
							break;
						}
						if (this.LastErrorTimeForDeviceOfID.ContainsKey(captureDeviceInfo.ID))
						{
							this.LastErrorTimeForDeviceOfID[captureDeviceInfo.ID] = Time.time;
						}
						else
						{
							this.LastErrorTimeForDeviceOfID.Add(captureDeviceInfo.ID, Time.time);
						}
						Debug.Log("Error opening playback device! " + captureDeviceInfo.Name + "    " + captureDeviceInfo.ID);
						this.LastDeviceUpdateTime = 0f;
					}
				}
			}
		}
		if (this.currentPlaybackDeviceID == "")
		{
			Debug.Log("Setting XMLOptions.PlaybackDeviceID to Default");
			this.LastPlaybackDeviceResetIDTIme = Time.time;
			PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("PlaybackDeviceID", "Default");
			this.LastDeviceUpdateTime = 0f;
		}
	}

	/// <summary>
	/// Unknown IDs return 100000 s, far above the 60 s cooldown, so a device that has never failed
	/// can always be tried. Capture and playback share one dictionary, keyed only by the ID string.
	/// </summary>
	public float TimeSinceLastErrorOfSoundDeviceID(string id)
	{
		if (this.LastErrorTimeForDeviceOfID.ContainsKey(id))
		{
			return Time.time - this.LastErrorTimeForDeviceOfID[id];
		}
		return 100000f;
	}

	/// <summary>
	/// Polls up to 100 times at 0.1 s each, about 10 s, for a server with a voice password.
	/// Creation then happens only if no channel is joined. The name is set first, and the remaining
	/// properties are sent only if that succeeds; their failures are logged but do not stop the
	/// flush.
	/// </summary>
	private IEnumerator ControlledCreateTSRoom()
	{
        int loops = 0;
        while ((PLServer.Instance == null || string.IsNullOrEmpty((string)PLServer.Instance.VoiceChatPassword)) && loops < 100)
        {
            loops++;
            yield return new WaitForSeconds(0.1f);
        }
        if (this.MyChannel == null && PLServer.Instance != null && !string.IsNullOrEmpty((string)PLServer.Instance.VoiceChatPassword))
        {
            uint result = PLVoiceChatManager.ts3client_setChannelVariableAsString(this.connectionHandlerID, 0UL, 0, (string)PLServer.Instance.VoiceChatChannelName);
            if (result == 0U)
            {
                Debug.Log("TeamspeakSDK (Creating a channel): " + (string)PLServer.Instance.VoiceChatChannelName);
                this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsString(this.connectionHandlerID, 0UL, 1, "topic"), "CreateTSRoom.setChannelVariableAsString(connectionHandlerID, 0, 1");
                this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsString(this.connectionHandlerID, 0UL, 2, "desc"), "CreateTSRoom.setChannelVariableAsString(connectionHandlerID, 0, 2");
                this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsString(this.connectionHandlerID, 0UL, 3, (string)PLServer.Instance.VoiceChatPassword), "CreateTSRoom.setChannelVariableAsString(connectionHandlerID, 0, 3");
                this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 4, 4), "CreateTSRoom.setChannelVariableAsString(connectionHandlerID, 0, 4");
                this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 5, 7), "CreateTSRoom.setChannelVariableAsString(connectionHandlerID, 0, 5");
                this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 6, 5), "CreateTSRoom.setChannelVariableAsString(connectionHandlerID, 0, 6");
                this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 7, 5), "CreateTSRoom.setChannelVariableAsString(connectionHandlerID, 0, 7");
                this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsUInt64(this.connectionHandlerID, 0UL, 8, 0UL), "CreateTSRoom.setChannelVariableAsString(connectionHandlerID, 0, 8");
                this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 9, 0), "CreateTSRoom.setChannelVariableAsString(connectionHandlerID, 0, 9");
                this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 10, 0), "CreateTSRoom.setChannelVariableAsString(connectionHandlerID, 0, 10");
                this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 11, 0), "CreateTSRoom.setChannelVariableAsString(connectionHandlerID, 0, 11");
                this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 16, 15), "TeamSpeakUpdate (create room): setChannelVariableAsInt(connectionHandlerID, 0, 16");
                // Flushing with parent 0 creates the channel from the values set above. Clearing
                // hasSetupClientID makes TeamSpeakUpdate fetch the client ID again before its next
                // join attempt.
                result = PLVoiceChatManager.ts3client_flushChannelCreation(this.connectionHandlerID, 0UL, IntPtr.Zero);
                Debug.Log("ts3client_flushChannelCreation: " + result);
                this.hasSetupClientID = false;
            }
            else
            {
                Debug.Log("CreateTSRoom.ts3client_setChannelVariableAsString(connectionHandlerID, 0, 0" + result);
            }
        }
        yield break;
    }

	/// <summary>
	/// Runs the creation as a coroutine on this component. Unity stops it if the GameObject is
	/// deactivated or destroyed during the wait.
	/// </summary>
	public void CreateTSRoom()
	{
        this.StartCoroutine(this.ControlledCreateTSRoom());
    }

	/// <summary>
	/// Logs only nonzero results. Each line gets a ten-digit timestamp with month, day, hour,
	/// minute and second and no separators, followed by the caller's label.
	/// </summary>
	private void HandleError(uint result, string id = "")
	{
		if (result != 0U)
		{
			Debug.Log(string.Concat(new string[]
			{
				"TSError: ",
				DateTime.Now.ToString("MMddHHmmss"),
				"        ",
				id,
				"     ",
				result.ToString()
			}));
		}
	}

	/// <summary>
	/// Only forgets the joined channel locally and makes no native call. As a result,
	/// TeamSpeakUpdate resumes channel-list polling and stops allowing talk.
	/// </summary>
	private void RequestMyChannelDelete_WhenLeaving()
	{
		this.MyChannel = null;
	}

	/// <summary>
	/// Linear search of the cached channels by name, returning the first match. It returns null
	/// when there is no server, no channel name, or the channel has not yet appeared in a list
	/// fetch.
	/// </summary>
	private PLVoiceChatManager.PLVoiceChannelInfo GetTargetChannel()
	{
		if (PLServer.Instance == null || string.IsNullOrEmpty((string)PLServer.Instance.VoiceChatChannelName))
		{
			return null;
		}
		PLVoiceChatManager.PLVoiceChannelInfo targetChannel = null;
		string channelName = (string)PLServer.Instance.VoiceChatChannelName;
		foreach (PLVoiceChatManager.PLVoiceChannelInfo channelInfo in this.AllChannels)
		{
			if (channelInfo != null && channelInfo.Name == channelName)
			{
				targetChannel = channelInfo;
				break;
			}
		}
		return targetChannel;
	}

	/// <summary>
	/// Per-frame work while connected. It applies volume, runs the client-ID and channel-join state
	/// machine, and refreshes devices, clients and channels, each on its own timer.
	/// </summary>
	private void TeamSpeakUpdate()
	{
		// Voice activation means push-to-talk is off. ForceTalk overrides both this and the
		// disabled-microphone check.
		bool voiceActivated = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("PushToTalkEnabled") != 1 && !ForceTalk;
		bool microphoneDisabled = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("MicrophoneEnabled") != 1 && !ForceTalk;
		bool button = PLInput.Instance.GetButton(PLInputBase.EInputActionName.chat);
		// While the player is typing, a very short press of the chat action does not count as
		// talking.
		if (PLNetworkManager.Instance.IsTyping)
		{
			button = (button && PLInput.Instance.GetHeldDownTime(PLInputBase.EInputActionName.chat) > 0.05f);
		}
		this.shouldTalk = (ForceTalk || button || voiceActivated);
		// Talking is blocked whenever the microphone is off, no channel is joined, or Photon is
		// not in an online room.
		if (microphoneDisabled || this.MyChannel == null || PhotonNetwork.room == null || !PhotonNetwork.connected || PhotonNetwork.offlineMode)
		{
			this.shouldTalk = false;
			voiceActivated = false;
		}
		uint result = 0U;
		if (this.currentPlaybackDeviceID != "")
		{
			// Maps the 0 to 1 slider onto -40..10: VolumeVoice 0.5 gives -40 + 25 = -15, sent as
			// "-15.0". Without a joined channel, the value is pinned at -40.
			float volume = -40f + PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("VolumeVoice") * 50f;
			if (this.MyChannel == null)
			{
				volume = -40f;
			}
			result = PLVoiceChatManager.ts3client_setPlaybackConfigValue(this.connectionHandlerID, "volume_modifier", volume.ToString("0.0"));
		}
		// The client ID is fetched once per connection. It is fetched again after a connection
		// starts or a channel creation is flushed, since both clear hasSetupClientID.
		if (!this.hasSetupClientID && this.TS_IsFullyStarted)
		{
			result = PLVoiceChatManager.ts3client_getClientID(this.connectionHandlerID, ref this.clientID);
			if (result == 0U)
			{
				this.hasSetupClientID = true;
            }
        }
		// Join attempts are spaced at least 2 s apart. Without an online room, a server or a
		// password, the joined channel is forgotten instead.
		if (this.hasSetupClientID && Time.time - this.LastAttemptJoinChannelTime > 2f)
		{
			if (PhotonNetwork.room != null && !PhotonNetwork.offlineMode && PLServer.Instance != null && !string.IsNullOrEmpty((string)PLServer.Instance.VoiceChatPassword))
			{
				PLVoiceChatManager.PLVoiceChannelInfo plvoiceChannelInfo = this.GetTargetChannel();
				string channelName = (string)PLServer.Instance.VoiceChatChannelName;
				// Only the master client creates the missing channel, at most every 20 s, and the
				// throttle is shared with TeamSpeakNotStartedUpdate. After the flush, the client
				// ID is fetched again on a later frame before joining continues.
				if (plvoiceChannelInfo == null && PhotonNetwork.isMasterClient && Time.time - this.LastChannelCreateTime > 20f)
				{
					this.LastChannelCreateTime = Time.time;
					this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsString(this.connectionHandlerID, 0UL, 0, channelName), "TeamSpeakUpdate (create room): setChannelVariableAsInt(connectionHandlerID, 0, 0");
					this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsString(this.connectionHandlerID, 0UL, 1, "topic"), "TeamSpeakUpdate (create room): setChannelVariableAsInt(connectionHandlerID, 0, 1");
					this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsString(this.connectionHandlerID, 0UL, 2, "desc"), "TeamSpeakUpdate (create room): setChannelVariableAsInt(connectionHandlerID, 0, 2");
					this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsString(this.connectionHandlerID, 0UL, 3, (string)PLServer.Instance.VoiceChatPassword), "CreateTSRoom.setChannelVariableAsString(connectionHandlerID, 0, 3");
					this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 4, 4), "TeamSpeakUpdate (create room): setChannelVariableAsInt(connectionHandlerID, 0, 4");
					this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 5, 7), "TeamSpeakUpdate (create room): setChannelVariableAsInt(connectionHandlerID, 0, 5");
					this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 6, 5), "TeamSpeakUpdate (create room): setChannelVariableAsInt(connectionHandlerID, 0, 6");
					this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 7, 5), "TeamSpeakUpdate (create room): setChannelVariableAsInt(connectionHandlerID, 0, 7");
					this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsUInt64(this.connectionHandlerID, 0UL, 8, 0UL), "TeamSpeakUpdate (create room): setChannelVariableAsInt(connectionHandlerID, 0, 8");
					this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 9, 0), "TeamSpeakUpdate (create room): setChannelVariableAsInt(connectionHandlerID, 0, 9");
					this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 10, 0), "TeamSpeakUpdate (create room): setChannelVariableAsInt(connectionHandlerID, 0, 10");
					this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 11, 0), "TeamSpeakUpdate (create room): setChannelVariableAsInt(connectionHandlerID, 0, 11");
					this.HandleError(PLVoiceChatManager.ts3client_setChannelVariableAsInt(this.connectionHandlerID, 0UL, 16, 15), "TeamSpeakUpdate (create room): setChannelVariableAsInt(connectionHandlerID, 0, 16");
					result = PLVoiceChatManager.ts3client_flushChannelCreation(this.connectionHandlerID, 0UL, IntPtr.Zero);
					Debug.Log("ts3client_flushChannelCreation: " + result);
					this.hasSetupClientID = false;
				}
				// Compares by reference with the cached channel object. When no target is found,
				// only the attempt time is updated.
				if (plvoiceChannelInfo != this.MyChannel)
				{
					this.LastAttemptJoinChannelTime = Time.time;
					if (plvoiceChannelInfo != null)
					{
						Debug.Log("TeamspeakSDK (Moving to channel): " + channelName);
						result = PLVoiceChatManager.ts3client_requestClientMove(this.connectionHandlerID, this.clientID, plvoiceChannelInfo.ID, (string)PLServer.Instance.VoiceChatPassword, "ClientMoveToTargetChannel");
						Debug.Log("ClientMoveToTargetChannel ts3client_requestClientMove: " + result);
					}
				}
			}
			else
			{
				this.RequestMyChannelDelete_WhenLeaving();
			}
		}
		// Devices refresh every 30 s, or every 5 s while either device ID is empty. Example:
		// capture ID "" with the last refresh at t=100 means the next pass runs after t=105.
		if (Time.time - this.LastDeviceUpdateTime > 30f || (Time.time - this.LastDeviceUpdateTime > 5f && (this.currentPlaybackDeviceID == "" || this.currentCaptureDeviceID == "")))
		{
			this.LastDeviceUpdateTime = Time.time;
			this.UpdateCaptureDeviceList();
			this.OpenCorrectCaptureDevice();
			this.UpdatePlaybackDeviceList();
			this.OpenCorrectPlaybackDevice();
		}
		// The client-list timestamp advances only on a successful query, so a failure retries on
		// the next frame. A failed query also leaves currentClients empty, which drops every
		// cached client below.
		if (Time.time - this.LastMyChannelUpdateTime > 5f && this.hasSetupClientID)
		{
			IntPtr clientList;
			result = PLVoiceChatManager.ts3client_getClientList(this.connectionHandlerID, out clientList);
			List<PLVoiceChatManager.PLVoiceClientInfo> currentClients = new List<PLVoiceChatManager.PLVoiceClientInfo>();
			List<PLVoiceChatManager.PLVoiceClientInfo> staleClients = new List<PLVoiceChatManager.PLVoiceClientInfo>();
			if (result == 0U)
			{
				this.LastMyChannelUpdateTime = Time.time;
				// The native list holds 16-bit client IDs ending in 0. New IDs get fresh entries,
				// and cached entries that are missing from this list are removed afterwards.
				int clientCount = PLVoiceChatManager.CountIntPtrArray16(clientList);
				for (int i = 0; i < clientCount; i++)
				{
					ushort id = (ushort)Marshal.ReadInt16(clientList, i * 2);
					PLVoiceChatManager.PLVoiceClientInfo orCreateClientInfoForID = this.GetOrCreateClientInfoForID(id);
					currentClients.Add(orCreateClientInfoForID);
				}
				PLVoiceChatManager.ts3client_freeMemory(clientList);
			}
			foreach (PLVoiceChatManager.PLVoiceClientInfo plvoiceClientInfo in this.AllVisibleClients)
			{
				if (!currentClients.Contains(plvoiceClientInfo))
				{
					staleClients.Add(plvoiceClientInfo);
				}
			}
			foreach (PLVoiceChatManager.PLVoiceClientInfo item in staleClients)
			{
				this.AllVisibleClients.Remove(item);
			}
		}
		// Channels are polled every 5 s, only while no channel is joined. The timestamp advances
		// before the query, so a failed call waits the full 5 s.
		if (Time.time - this.LastChannelListGetTime > 5f && this.MyChannel == null)
		{
			this.LastChannelListGetTime = Time.time;
			IntPtr channelList;
			result = PLVoiceChatManager.ts3client_getChannelList(this.connectionHandlerID, out channelList);
			List<PLVoiceChatManager.PLVoiceChannelInfo> currentChannels = new List<PLVoiceChatManager.PLVoiceChannelInfo>();
			List<PLVoiceChatManager.PLVoiceChannelInfo> staleChannels = new List<PLVoiceChatManager.PLVoiceChannelInfo>();
			if (result == 0U)
			{
				// The native list holds 64-bit channel IDs ending in 0. Names are fetched only for
				// entries still holding "", through the same flag 0 that creation uses for the
				// channel name, which is what lets GetTargetChannel match by name.
				int channelCount = PLVoiceChatManager.CountIntPtrArray64(channelList);
				for (int j = 0; j < channelCount; j++)
				{
					ulong channelID = (ulong)Marshal.ReadInt64(channelList, j * 8);
					PLVoiceChatManager.PLVoiceChannelInfo orCreateChannelInfoForID = this.GetOrCreateChannelInfoForID(channelID);
					currentChannels.Add(orCreateChannelInfoForID);
					if (orCreateChannelInfoForID.Name == "")
					{
						IntPtr namePtr;
						result = PLVoiceChatManager.ts3client_getChannelVariableAsString(this.connectionHandlerID, channelID, 0, out namePtr);
						if (result == 0U)
						{
							orCreateChannelInfoForID.Name = Marshal.PtrToStringAnsi(namePtr);
							PLVoiceChatManager.ts3client_freeMemory(namePtr);
						}
					}
				}
				PLVoiceChatManager.ts3client_freeMemory(channelList);
			}
			foreach (PLVoiceChatManager.PLVoiceChannelInfo plvoiceChannelInfo in this.AllChannels)
			{
				if (!currentChannels.Contains(plvoiceChannelInfo))
				{
					staleChannels.Add(plvoiceChannelInfo);
				}
			}
			foreach (PLVoiceChatManager.PLVoiceChannelInfo item2 in staleChannels)
			{
				this.AllChannels.Remove(item2);
			}
		}
	}

	/// <summary>
	/// Runs the teardown steps only when fully connected. Exceptions are logged against this object
	/// so the quit continues.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (this.TS_IsFullyStarted)
		{
			try
			{
				this.ClosePreviousCaptureDevice();
				this.ClosePreviousPlaybackDevice();
				PLVoiceChatManager.ts3client_stopConnection(this.connectionHandlerID, "leaving");
				PLVoiceChatManager.ts3client_destroyServerConnectionHandler(this.connectionHandlerID);
				PLVoiceChatManager.ts3client_destroyClientLib();
			}
			catch (Exception ex)
			{
				Debug.Log(ex.Message, base.gameObject);
			}
		}
	}

	/// <summary>
	/// Linear lookup by ID. New entries start with Name "", which marks them for the name fetch in
	/// TeamSpeakUpdate.
	/// </summary>
	private PLVoiceChatManager.PLVoiceChannelInfo GetOrCreateChannelInfoForID(ulong ID)
	{
		foreach (PLVoiceChatManager.PLVoiceChannelInfo plvoiceChannelInfo in this.AllChannels)
		{
			if (plvoiceChannelInfo != null && plvoiceChannelInfo.ID == ID)
			{
				return plvoiceChannelInfo;
			}
		}
		PLVoiceChatManager.PLVoiceChannelInfo newChannelInfo = new PLVoiceChatManager.PLVoiceChannelInfo();
		newChannelInfo.ID = ID;
		newChannelInfo.Name = "";
		this.AllChannels.Add(newChannelInfo);
		return newChannelInfo;
	}

	/// <summary>
	/// Linear lookup by ID. New entries start at Lifetime 0, and Update ages them from there.
	/// </summary>
	private PLVoiceChatManager.PLVoiceClientInfo GetOrCreateClientInfoForID(ushort ID)
	{
		foreach (PLVoiceChatManager.PLVoiceClientInfo plvoiceClientInfo in this.AllVisibleClients)
		{
			if (plvoiceClientInfo != null && plvoiceClientInfo.ID == ID)
			{
				return plvoiceClientInfo;
			}
		}
		PLVoiceChatManager.PLVoiceClientInfo newClientInfo = new PLVoiceChatManager.PLVoiceClientInfo();
		newClientInfo.ID = ID;
		newClientInfo.Lifetime = 0f;
		this.AllVisibleClients.Add(newClientInfo);
		return newClientInfo;
	}

	/// <summary>
	/// A null pointer yields an empty array. Otherwise the count is found by scanning to the first
	/// null entry.
	/// </summary>
	public static string[] PtrToStringArray(IntPtr stringArray)
	{
		if (stringArray == IntPtr.Zero)
		{
			return new string[0];
		}
		return PLVoiceChatManager.PtrToStringArray(PLVoiceChatManager.CountStrings(stringArray), stringArray);
	}

	/// <summary>
	/// Counts 2-byte values up to the first zero, so the data [5, 9, 0] gives 2. A zero value
	/// therefore always ends the list, and a null pointer gives 0.
	/// </summary>
	private static int CountIntPtrArray16(IntPtr stringArray)
	{
		int count = 0;
		if (stringArray != IntPtr.Zero)
		{
			while (Marshal.ReadInt16(stringArray, count * 2) != 0)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Same scan over 8-byte values. For example, [7, 12, 3, 0] gives 3.
	/// </summary>
	private static int CountIntPtrArray64(IntPtr stringArray)
	{
		int count = 0;
		if (stringArray != IntPtr.Zero)
		{
			while (Marshal.ReadInt64(stringArray, count * 8) != 0L)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Counts pointer-sized entries up to the first null. It has no null check of its own; the
	/// single-argument PtrToStringArray checks before calling it.
	/// </summary>
	private static int CountStrings(IntPtr stringArray)
	{
		int count = 0;
		while (Marshal.ReadIntPtr(stringArray, count * IntPtr.Size) != IntPtr.Zero)
		{
			count++;
		}
		return count;
	}

	/// <summary>
	/// A negative count throws. A null pointer returns count null strings, and each null entry
	/// inside the array also becomes null through PtrToString.
	/// </summary>
	public static string[] PtrToStringArray(int count, IntPtr stringArray)
	{
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException("count", "< 0");
		}
		if (stringArray == IntPtr.Zero)
		{
			return new string[count];
		}
		string[] strings = new string[count];
		for (int i = 0; i < count; i++)
		{
			IntPtr p = Marshal.ReadIntPtr(stringArray, i * IntPtr.Size);
			strings[i] = PLVoiceChatManager.PtrToString(p);
		}
		return strings;
	}

	public static string PtrToString(IntPtr p)
	{
		if (p == IntPtr.Zero)
		{
			return null;
		}
		return Marshal.PtrToStringAnsi(p);
	}

	/// <summary>
	/// Every native entry point binds to "ts3client_win64" with the cdecl convention. Callers treat
	/// a uint result of 0 as success.
	/// </summary>
	[DllImport("ts3client_win64", EntryPoint = "ts3client_initClientLib", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_initClientLib(ref ClientUIFunctions functionPointers, ref ClientUIFunctionsRare functionRarePointers, int usedLogTypes, string logFileFolder, string resourcesFolder);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getClientLibVersion", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getClientLibVersion(out IntPtr result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_createIdentity", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_createIdentity(out IntPtr result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_spawnNewServerConnectionHandler", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_spawnNewServerConnectionHandler(int port, out ulong result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_openCaptureDevice", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_openCaptureDevice(ulong serverConnectionHandlerID, string modeID, string captureDevice);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_openPlaybackDevice", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_openPlaybackDevice(ulong serverConnectionHandlerID, string modeID, string playbackDevice);

	/// <summary>
	/// The only import that states an Ansi character set explicitly; the identity, IP, nickname and
	/// password strings are marshalled under it.
	/// </summary>
	[DllImport("ts3client_win64", EntryPoint = "ts3client_startConnection", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_startConnection(ulong serverConnectionHandlerID, string identity, string ip, uint port, string nick, string[] defaultchannelarray, string defaultchannelpassword, string serverpassword);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_registerCustomDevice", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_registerCustomDevice(IntPtr deviceID, IntPtr deviceDisplayName, int capFreq, int capChannels, int playFreq, int playChannels);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getDefaultPlayBackMode", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getDefaultPlayBackMode(out IntPtr result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getDefaultCaptureMode", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getDefaultCaptureMode(out IntPtr result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getDefaultPlaybackDevice", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getDefaultPlaybackDevice(string modeID, out IntPtr result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getDefaultCaptureDevice", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getDefaultCaptureDevice(string mode, out IntPtr result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getCaptureModeList", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getCaptureModeList(out IntPtr result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_closeCaptureDevice", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_closeCaptureDevice(ulong serverConnectionHandlerID);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getPlaybackModeList", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getPlaybackModeList(out IntPtr result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getPlaybackDeviceList", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getPlaybackDeviceList(string mode, out IntPtr result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getCaptureDeviceList", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getCaptureDeviceList(string mode, out IntPtr result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_closePlaybackDevice", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_closePlaybackDevice(ulong serverConnectionHandlerID);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_setLogVerbosity", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_setLogVerbosity(int logVerbosity);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_setClientSelfVariableAsInt", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_setClientSelfVariableAsInt(ulong serverConnectionHandlerID, uint flag, int value);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_flushClientSelfUpdates", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_flushClientSelfUpdates(ulong serverConnectionHandlerID, IntPtr returnCode);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_setLocalTestMode", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_setLocalTestMode(ulong serverConnectionHandlerID, int status);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_setClientVolumeModifier", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_setClientVolumeModifier(ulong serverConnectionHandlerID, ushort clientID, float value);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_setPlaybackConfigValue", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_setPlaybackConfigValue(ulong serverConnectionHandlerID, string ident, string value);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getPlaybackConfigValueAsFloat", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getPlaybackConfigValueAsFloat(ulong serverConnectionHandlerID, string ident, ref float result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_setPreProcessorConfigValue", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_setPreProcessorConfigValue(ulong serverConnectionHandlerID, string ident, string value);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getChannelList", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getChannelList(ulong serverConnectionHandlerID, out IntPtr result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getChannelClientList", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getChannelClientList(ulong serverConnectionHandlerID, ulong channelID, out IntPtr result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getClientList", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getClientList(ulong serverConnectionHandlerID, out IntPtr result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getChannelVariableAsString", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getChannelVariableAsString(ulong serverConnectionHandlerID, ulong channelID, ushort flag, out IntPtr result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_setChannelVariableAsString", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_setChannelVariableAsString(ulong serverConnectionHandlerID, ulong channelID, ushort flag, string value);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_setChannelVariableAsInt", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_setChannelVariableAsInt(ulong serverConnectionHandlerID, ulong channelID, ushort flag, int value);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_setChannelVariableAsUInt64", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_setChannelVariableAsUInt64(ulong serverConnectionHandlerID, ulong channelID, ushort flag, ulong value);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_flushChannelCreation", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_flushChannelCreation(ulong serverConnectionHandlerID, ulong channelParentID, IntPtr returnCode);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_destroyClientLib", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_destroyClientLib();

	[DllImport("ts3client_win64", EntryPoint = "ts3client_destroyServerConnectionHandler", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_destroyServerConnectionHandler(ulong serverConnectionHandlerID);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_requestClientMove", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_requestClientMove(ulong serverConnectionHandlerID, ushort clientID, ulong newChannelID, string password, string returnCode);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_requestChannelDelete", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_requestChannelDelete(ulong serverConnectionHandlerID, ulong channelID, int force, string returnCode);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getClientID", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getClientID(ulong serverConnectionHandlerID, ref ushort result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_requestChannelSubscribeAll", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_requestChannelSubscribeAll(ulong serverConnectionHandlerID, IntPtr returnCode);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_requestMuteClients", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_requestMuteClients(ulong serverConnectionHandlerID, IntPtr clientIDArray, IntPtr returnCode);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_requestUnmuteClients", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_requestUnmuteClients(ulong serverConnectionHandlerID, IntPtr clientIDArray, IntPtr returnCode);

	/// <summary>
	/// Every buffer returned through an out IntPtr above is passed back here once its contents have
	/// been copied.
	/// </summary>
	[DllImport("ts3client_win64", EntryPoint = "ts3client_freeMemory", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_freeMemory(IntPtr pointer);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_getClientVariableAsInt", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_getClientVariableAsInt(ulong serverConnectionHandlerID, ushort clientID, ushort flag, ref int result);

	[DllImport("ts3client_win64", EntryPoint = "ts3client_stopConnection", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint ts3client_stopConnection(ulong serverConnectionHandlerID, string quitMessage);

    /// <summary>
    /// Cache of server channels. Entries are added by list fetches and removed when a later fetch
    /// no longer contains them.
    /// </summary>
    private List<PLVoiceChatManager.PLVoiceChannelInfo> AllChannels = new List<PLVoiceChatManager.PLVoiceChannelInfo>();

	/// <summary>
	/// Cache of server clients, reconciled against each client-list fetch and aged every frame in
	/// Update.
	/// </summary>
	private List<PLVoiceChatManager.PLVoiceClientInfo> AllVisibleClients = new List<PLVoiceChatManager.PLVoiceClientInfo>();

	/// <summary>
	/// Rebuilt from empty by each UpdateCaptureDeviceList. OpenCorrectCaptureDevice matches saved
	/// names against it.
	/// </summary>
	public List<PLVoiceChatManager.CaptureDeviceInfo> AllCaptureDevices = new List<PLVoiceChatManager.CaptureDeviceInfo>();

	public List<PLVoiceChatManager.CaptureDeviceInfo> AllPlaybackDevices = new List<PLVoiceChatManager.CaptureDeviceInfo>();

	/// <summary>
	/// Time of the last failed open for each device ID, read for the 60 s cooldown.
	/// </summary>
	public Dictionary<string, float> LastErrorTimeForDeviceOfID = new Dictionary<string, float>();

	private uint error;

	private bool shouldTalk;

	/// <summary>
	/// Zero until a handler is spawned. It keeps its last value after teardown.
	/// </summary>
	private ulong connectionHandlerID;

	public ushort clientID;

	/// <summary>
	/// False until ts3client_getClientID succeeds. Join attempts and client-list fetches wait on
	/// it.
	/// </summary>
	private bool hasSetupClientID;

	private bool checkedIfVoiceChatFirstTimeSetupCompleted;

	/// <summary>
	/// Holds "" when no device is open, "Default" for the default device, or the library's device
	/// ID.
	/// </summary>
	private string currentCaptureDeviceID = "";

	private string currentPlaybackDeviceID = "";

	public bool UsePulseAudioOverride;

	private float LastChannelListGetTime;

	private float LastChannelCreateTime;

	private float LastAttemptJoinChannelTime;

	/// <summary>
	/// Starts at float.MinValue so the first client-list check passes at once.
	/// </summary>
	private float LastMyChannelUpdateTime = float.MinValue;

	/// <summary>
	/// Last device refresh. ForceUpdateDevicesSoon and failed opens set it to 0.
	/// </summary>
	private float LastDeviceUpdateTime;

	private IntPtr blankString;

	/// <summary>
	/// The joined channel. While it is null, channel polling runs and talking is blocked.
	/// </summary>
	private PLVoiceChatManager.PLVoiceChannelInfo MyChannel;

	/// <summary>
	/// Starting at -1000 lets the 5 s guard in ExternalUpdatePlaybackDeviceID pass from the first
	/// frame.
	/// </summary>
	private float LastPlaybackDeviceResetIDTIme = -1000f;

	private float LastCaptureDeviceResetIDTIme = -1000f;

	public static PLVoiceChatManager Instance;

	public string IdentityString = "";

	private IntPtr defaultCaptureMode;

	private IntPtr defaultPlaybackMode;

	/// <summary>
	/// True once a start has begun. TS_IsFullyStarted becomes true only after
	/// ts3client_startConnection succeeds.
	/// </summary>
	private bool TS_IsStarted;

	private bool TS_IsFullyStarted;

	private bool startedTS;

	/// <summary>
	/// Unscaled seconds since this component began updating, used for the 15 s first-run check.
	/// </summary>
	private float Lifetime;

	[HideInInspector]
	public bool ForceTalk;

	private class PLVoiceChannelInfo
	{
		public ulong ID;

		/// <summary>
		/// An empty Name means it has not been fetched from the library yet.
		/// </summary>
		public string Name = "";
	}

	private class PLVoiceClientInfo
	{
		public ushort ID;

		public float Lifetime;
	}

	/// <summary>
	/// Used for both capture and playback devices. Name is what the options store, and ID is what
	/// the library opens.
	/// </summary>
	public class CaptureDeviceInfo
	{
		public string Name = "";

		public string ID = "";
	}
}
