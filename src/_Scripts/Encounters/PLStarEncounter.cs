/*
 * Runs a star encounter with no planet or asteroids, where a seeded random backdrop under the
 * "Space" object follows the camera. InitGame records the hub ID. Update waits until that ID, the
 * backdrop, a camera, the current game and the server all exist. It then generates the backdrop
 * once and, each frame, keeps it 5000 units along +Z from the main camera.
 */
using UnityEngine;

public class PLStarEncounter : PLPersistantEncounterInstance
{
    private PLRandomChildItem RandomChildItem;

    private bool SetupRCI;

    /// <summary>
    /// -1 means InitGame has not run yet, and Update does nothing until it has.
    /// </summary>
    private int hubID = -1;

    public PLStarEncounter(PLEncounter inEncounter, int inScenarioID)
        : base(inEncounter, inScenarioID)
    {
        LevelID = 14;
    }

    protected override void CreatePlanet()
    {
    }

    protected override void CreateAsteroids(int inHubID)
    {
    }

    protected override void SetupExteriorLightRotation(PLRand rand)
    {
        if (PLNetworkManager.Instance.CurrentGame != null && PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior != null)
        {
            // Exterior light takes the fog color moved 20% toward white and faces a fixed yaw of
            // 180 degrees.
            PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor = Color.Lerp(base.m_FogColor, Color.white, 0.2f);
            PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorRotation = Quaternion.Euler(0f, 180f, 0f);
        }
    }

    public override void Update()
    {
        base.Update();
        if (RandomChildItem == null)
        {
            GameObject gameObject = GameObject.Find("Space");
            if (gameObject != null)
            {
                RandomChildItem = gameObject.GetComponent<PLRandomChildItem>();
            }
        }

        if (RandomChildItem == null || !PLCameraSystem.GetACamera() || PLNetworkManager.Instance.CurrentGame == null || PLServer.Instance == null || hubID == -1)
        {
            return;
        }

        if (SetupRCI == false)
        {
            // The seed is the galaxy seed plus the hub ID, so clients sharing both build the same
            // backdrop; for example, seed 1000 and hub 7 give 1007.
            RandomChildItem.GenerateFromSeed((int)PLServer.Instance.GalaxySeed + hubID);
            SetupRCI = true;
            MeshRenderer[] componentsInChildren = RandomChildItem.GetComponentsInChildren<MeshRenderer>(false);
            if (componentsInChildren.Length > 0)
            {
                // Tints the exterior light from the first child renderer's _MainColor, moved 15%
                // toward white.
                PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor = Color.Lerp(componentsInChildren[0].material.GetColor("_MainColor"), Color.white, 0.15f);
            }
        }

        Vector3 b = PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position;
        RandomChildItem.transform.position = b + new Vector3(0f, 0f, 5000f);
    }

    public override void InitGame(int inHubID)
    {
        base.InitGame(inHubID);
        hubID = inHubID;
    }
}
