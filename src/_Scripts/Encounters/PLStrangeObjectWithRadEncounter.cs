/*
 * Lights a radiation-source encounter with a red exterior light placed on the scene object named
 * RadSource and aimed at the player ship. InitGame runs base initialization, blackens ambient
 * light, sky and fog, and sets a bluish light color. While the player is in the encounter, Update
 * keeps looking for RadSource until it exists. From then on it sets the light's position, an
 * intensity of 3, a red color and a rotation every frame.
 */
using UnityEngine;

public class PLStrangeObjectWithRadEncounter : PLPersistantEncounterInstance
{
    private GameObject StrangeObjectRoot;

    public PLStrangeObjectWithRadEncounter(PLEncounter inEncounter, int inScenarioID)
        : base(inEncounter, inScenarioID)
    {
        LevelID = 61;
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

    public override void PlayerEnter(int inHubID)
    {
        base.PlayerEnter(inHubID);
    }

    public override void Update()
    {
        base.Update();
        if (base.PlayerInEncounter)
        {
            if (StrangeObjectRoot == null)
            {
                // The lookup repeats each frame until RadSource is found.
                StrangeObjectRoot = GameObject.Find("RadSource");
            }

            if (PLEncounterManager.Instance.PlayerShip != null && PLNetworkManager.Instance.CurrentGame != null && StrangeObjectRoot != null)
            {
                PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior.transform.position = StrangeObjectRoot.transform.position;
                PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior.intensity = 3f;
                // Red is written every frame after InitGame's bluish color, so red is what shows
                // once the source exists.
                PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor = Color.red;
                // The rotation points from the source toward the ship, so the light shines outward
                // onto it.
                PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorRotation = Quaternion.LookRotation((PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - StrangeObjectRoot.transform.position).normalized);
            }
        }
    }

    public override void InitGame(int inHubID)
    {
        base.InitGame(inHubID);
        RenderSettings.ambientSkyColor = Color.black;
        m_SkyboxMaterial = PLGlobal.Instance.BlackSkyMat;
        m_FogColor = Color.black;
        m_FogAmt = 0f;
        PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor = new Color(0.5f, 0.5f, 0.75f);
    }
}
