/*
 * Lets the local player pick one of five classes and then ready up. Class buttons call
 * SelectClassID, which sends an RPC to all clients. While the menu is visible, Update highlights
 * the local player's class, shows its description and the name of whoever holds each class, and
 * enables Ready when allowed. ClickReady asks the master client to start this player if the game
 * is running. Otherwise, only class 0 or an internal build may ask the master client to start the
 * game. The menu also re-targets the pawn appearance menu and resets its orientation on entry, on
 * VR setup, and once after the first second.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLUIClassSelectionMenu : PLUIMenu
{
	private void Awake()
	{
		// PLPlayerDiedMenu reads this instance and closes itself while this menu is visible.
		PLUIClassSelectionMenu.Instance = this;
	}

    public void ClickReady()
    {
        PLMusic.PostEvent("play_sx_playermenu_click_major", base.gameObject);
        if (PLServer.Instance.GameHasStarted)
        {
            // The local player ID is sent as an int. The return stops the start-game path from
            // running for a game already in progress.
            PLServer.Instance.photonView.RPC("StartPlayer", PhotonTargets.MasterClient, new object[]
            {
                (int)PLNetworkManager.Instance.LocalPlayerID
            });
            return;
        }
        // This rule matches the ReadyButton.interactable check in Update: only class 0 or an
        // internal build may start the game.
        if (PLNetworkManager.Instance.LocalPlayer != null && (PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 || PLNetworkManager.Instance.IsInternalBuild))
        {
            if (!PLServer.Instance.GameHasStarted)
            {
                PLServer.Instance.photonView.RPC("ServerCaptainStartGame", PhotonTargets.MasterClient, new object[]
                {
                    (int)PLNetworkManager.Instance.LocalPlayerID
                });
            }
        }
    }

	private void Start()
	{
		// Expects at least five ClassButtons and ClassColors. Each button's normal color is 90% of
		// its class color, and its highlighted color is the full class color.
		for (int i = 0; i < 5; i++)
		{
			ColorBlock colors = ClassButtons[i].colors;
			colors.normalColor = PLGlobal.Instance.ClassColors[i] * 0.9f;
			colors.highlightedColor = PLGlobal.Instance.ClassColors[i];
			ClassButtons[i].colors = colors;
		}
	}

	public override void OnSetupPositionVR()
	{
		base.OnSetupPositionVR();
		PLUIPawnAppearanceMenu.Instance.ResetMenuOrientation(false);
	}

	public override void Enter()
	{
		base.Enter();
		PLUIPawnAppearanceMenu.Instance.ResetMenuOrientation(false);
	}

	protected override void Update()
	{
		base.Update();

		// Runs once after 1 s of unscaled time. Lifetime is never reset here, so this happens only
		// once per component.
		if(lifetime > 1f && !orientationReset)
		{
			PLUIPawnAppearanceMenu.Instance.ResetMenuOrientation(false);
			orientationReset = true;
		}

		if(Visuals.activeSelf)
		{
			PLUIPawnAppearanceMenu.Instance.MenuTarget = PLNetworkManager.Instance.LocalPlayer;
		}

		lifetime += Time.unscaledDeltaTime;

		if (Visuals.activeSelf && PLServer.Instance != null)
		{
			if (!PLInput.Instance.ValidSelectedGameObject(Visuals.transform))
			{
				// Focus goes to the first class that has no cached friendly player.
				for (int i = 0; i < 5; i++)
				{
					if (PLServer.Instance.GetCachedFriendlyPlayerOfClass(i) == null)
					{
						PLInput.Instance.SetSelectedGameObject(ClassButtons[i].gameObject, 5f);
						break;
					}
				}
			}
			ReadyButton.interactable = (PLNetworkManager.Instance.LocalPlayer != null && (PLServer.Instance.GameHasStarted || PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0 || PLNetworkManager.Instance.IsInternalBuild));
			for (int j = 0; j < 5; j++)
			{
				ColorBlock colors = ClassButtons[j].colors;
				if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == j)
				{
					// The scale eases toward 1.1 for the chosen class and 0.9 for the others,
					// using only the x component. At 60 fps, t ≈ 0.083, so moving from 1.0 covers
					// about 0.008 per frame.
					ClassButtons[j].transform.localScale = Mathf.Lerp(ClassButtons[j].transform.localScale.x, 1.1f, Mathf.Clamp01(Time.deltaTime * 5f)) * Vector3.one;
					colors.colorMultiplier = 1f;
				}
				else
				{
					ClassButtons[j].transform.localScale = Mathf.Lerp(ClassButtons[j].transform.localScale.x, 0.9f, Mathf.Clamp01(Time.deltaTime * 5f)) * Vector3.one;
					colors.colorMultiplier = 0.75f;
				}
				ClassButtons[j].colors = colors;
			}
			// A class ID of -1 means no class, so the description is cleared. Any other ID indexes
			// ClassDesc.
			if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() != -1)
			{
				ClassInfo.text = PLLocalize.Localize(PLGlobal.Instance.ClassDesc[PLNetworkManager.Instance.LocalPlayer.GetClassID()], false);
			}
			else
			{
				ClassInfo.text = "";
			}
			for (int j = 0; j < 5; j++)
			{
				PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(j);
				if (cachedFriendlyPlayerOfClass != null)
				{
					PLGlobal.SafeLabelSetText(Class_PlayerName[j], PLReadableStringManager.Instance.GetFormattedResultFromInputString(cachedFriendlyPlayerOfClass.GetPlayerName(false)));
				}
				else
				{
					PLGlobal.SafeLabelSetText(Class_PlayerName[j], "-");
				}
			}
		}
	}

    public void SelectClassID(int inID)
    {
        PLMusic.PostEvent("play_titlemenu_ui_click", base.gameObject);
        // Skipped while the local player ID is -1. The RPC goes to every client, including this
        // one.
        if ((int)PLNetworkManager.Instance.LocalPlayerID != -1)
        {
            PLServer.Instance.photonView.RPC("SetPlayerAsClassID", PhotonTargets.All, new object[]
            {
                (int)PLNetworkManager.Instance.LocalPlayerID,
                inID
            });
        }
    }


	public static PLUIClassSelectionMenu Instance;

	public Button[] ClassButtons;

	public Text[] Class_PlayerName;

	public Text ClassInfo;

	public Button ReadyButton;

	private float lifetime;

	private bool orientationReset;
}
