/*
 * Lights a strange-object encounter from the scene object named StrangeObjectRoot, with no planet,
 * asteroids or setup. InitGame blackens ambient light, sky and fog and tints the exterior light.
 * Update moves the exterior light onto the object, dims it with the ship's distance, and aims it
 * at the ship.
 */
using UnityEngine;

public class PLStrangeObjectEncounter : PLPersistantEncounterInstance
{
    private GameObject StrangeObjectRoot;

    public PLStrangeObjectEncounter(PLEncounter inEncounter, int inScenarioID)
        : base(inEncounter, inScenarioID)
    {
        // The root is looked up only once, at construction; if it is absent then, Update only aims
        // the light.
        StrangeObjectRoot = GameObject.Find("StrangeObjectRoot");
    }

    protected override void CreateAsteroids(int inHubID)
    {
    }

    protected override void CreatePlanet()
    {
    }

    public override void Setup(int inHubID)
    {
    }

    public override void Update()
    {
        if (PLEncounterManager.Instance.PlayerShip != null && PLNetworkManager.Instance.CurrentGame != null)
        {
            if (StrangeObjectRoot != null)
            {
                PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior.transform.position = StrangeObjectRoot.transform.position;
                float magnitude = (StrangeObjectRoot.transform.position - PLEncounterManager.Instance.PlayerShip.Exterior.transform.position).magnitude;
                // Intensity falls off inversely with distance and is clamped to 0.1–2. For
                // example, 1400 units gives 2, 5600 gives 0.5, and 28000 or more gives 0.1.
                PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior.intensity = Mathf.Clamp(1f * (2800f / magnitude), 0.1f, 2f);
            }

            PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior.transform.LookAt(PLEncounterManager.Instance.PlayerShip.Exterior.transform.position);
        }
    }

    public override void InitGame(int inHubID)
    {
        RenderSettings.ambientSkyColor = Color.black;
        m_SkyboxMaterial = PLGlobal.Instance.BlackSkyMat;
        m_FogColor = Color.black;
        m_FogAmt = 0f;
        PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor = new Color(0.5f, 0.5f, 0.75f);
    }
}
