/*
 * Sets up the pre-game scene when it starts. It frees the cursor, regenerates each assigned
 * graveyard from a fresh random seed, opens the main menu and flags the encounter manager as being
 * in pre-game.
 */
using System;
using UnityEngine;

public class PLPreGame : MonoBehaviour
{
	public PLNetworkManager networkManager;

	public GUIStyle guiStyleNameTextField;

	public GameObject ShipPreviewCamera;

	private GameObject[] ShipPreviewGameObjects;

	private float shipSpacingX = 250f;

	private GameObject ShipPreviewCameraGameObject;

	private int shipPreviewID;

	private int maxShipPreviewID;

	private Vector3 previewCameraLoc;

	private float previewCameraZoom;

	public PLRandomChildItem[] AllGraveyards;

	private void Start()
	{
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;
		PLRandomChildItem[] allGraveyards = AllGraveyards;
		// Null entries are skipped. Each graveyard gets its own seed from 0 to 49999, so layouts
		// differ between runs.
		foreach (PLRandomChildItem pLRandomChildItem in allGraveyards)
		{
			if (pLRandomChildItem != null)
			{
				pLRandomChildItem.GenerateFromSeed(UnityEngine.Random.Range(0, 50000));
			}
		}
		PLNetworkManager.Instance.MainMenu.Open();
		// Other systems read IsInPreGame to tell this scene apart from gameplay.
		PLEncounterManager.Instance.IsInPreGame = true;
	}

	private void Update()
	{
	}

	private void OnGUI()
	{
	}
}
