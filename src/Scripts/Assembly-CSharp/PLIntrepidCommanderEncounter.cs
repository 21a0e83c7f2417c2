using System;
using System.Collections.Generic;

/// <summary>
/// Encounter for intrepid commander side mission
/// </summary>
public class PLIntrepidCommanderEncounter : PLPersistantEncounterInstance
{
	/// <summary>
	/// Constructor
	/// </summary>
	public PLIntrepidCommanderEncounter(PLEncounter inEncounter, int inScenarioID)
		: base(inEncounter, inScenarioID)
	{
	}

    /// <summary>
    /// Player enters the encounter
    /// </summary>
    public override void PlayerEnter(int inHubID)
    {
        // The hub ID is looked up as a sector ID.
        PLSectorInfo aimSector = PLServer.GetSectorWithID(inHubID);

        if (aimSector != null)
        {
            List<PLPersistantShipInfo> persoShipInfos = new List<PLPersistantShipInfo>();

            foreach (PLPersistantShipInfo psi in PLServer.Instance.AllPSIs)
            {
                if (psi != null && psi.MyCurrentSector == aimSector)
                {
                    persoShipInfos.Add(psi);
                }
            }

            //Check if intrepid-sc in this sector 
            if (persoShipInfos.Count == 0 || persoShipInfos[0].Type != EShipType.E_INTREPID_SC)
            {
                //Remove other shipInfos 
                foreach (PLPersistantShipInfo psi in persoShipInfos)
                {
                    // The loop walks the local copy, so removing from AllPSIs does not change the
                    // list being enumerated.
                    PLServer.Instance.AllPSIs.Remove(psi);
                }

                //Force a intrepid-sc at the end of this encounter
                PLServer.Instance.AllPSIs.Add(new PLPersistantShipInfo(EShipType.E_INTREPID_SC, 0, aimSector, 0, false, true, false, -1, -1));
            }
        }

        // Runs after the fix-up, so the base sees the corrected ship list.
        base.PlayerEnter(inHubID);
    }

    /// <summary>
    /// After warp music
    /// </summary>
    public override void OnEndWarp()
    {
        base.OnEndWarp();
        PLMusic.Instance.PlayMusic("mx_cu_commander", true, false, false, false);
    }

    /// <summary>
    /// Setup visual in here.
    /// </summary>
    public override void InitGame(int inHubID)
    {
        base.InitGame(inHubID);

        UnityEngine.RenderSettings.ambientSkyColor = new UnityEngine.Color(0.05f, 0.05f, 0.01f);
        m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[2];
        this.m_FogColor = new UnityEngine.Color(0f, 0.1f, 0.6f);
        m_FogAmt = 1.8f;
        m_FogMaxAmt = 0.3f;
    }
}
