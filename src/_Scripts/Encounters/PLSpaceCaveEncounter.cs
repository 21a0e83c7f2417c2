/*
 * Runs a space-cave encounter with no asteroids and an empty Setup; its work happens in InitGame.
 * InitGame runs base initialization first. It then replaces ambient light, skybox and fog with
 * black values. Finally it spawns one networked scrap at every scene object tagged "Scraps",
 * copying that object's position and rotation.
 */
using UnityEngine;

public class PLSpaceCaveEncounter : PLPersistantEncounterInstance
{
    public PLSpaceCaveEncounter(PLEncounter inEncounter, int inScenarioID)
        : base(inEncounter, inScenarioID)
    {
        LevelID = 36;
    }

    public override void Setup(int inHubID)
    {
    }

    public override void InitGame(int inHubID)
    {
        base.InitGame(inHubID);
        RenderSettings.ambientSkyColor = new Color(0f, 0f, 0f);
        m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[2];
        m_FogColor = new Color(0f, 0f, 0f);
        m_FogMaxAmt = 0f;
        GameObject[] array = GameObject.FindGameObjectsWithTag("Scraps");
        foreach (GameObject go in array)
        {
            CreateScrapAtTransform(go.transform);
        }
    }

    private void CreateScrapAtTransform(Transform transform)
    {
        GameObject original = PLGlobal.Instance.ScrapPrefab;
        PLSpaceScrap pLSpaceScrap = Object.Instantiate(original, transform.position, transform.rotation).GetComponent<PLSpaceScrap>();

        // The scrap is registered with this encounter only if the prefab carries a PLSpaceScrap
        // component; otherwise the spawned object is left untracked.
        if (pLSpaceScrap != null)
        {
            PLSpecialEncounterNetObject.InitNewObject(pLSpaceScrap, this);
        }
    }

    protected override void CreateAsteroids(int inHubID)
    {
    }
}
