/*
 * Sets up the look, lighting, music and start point of one space encounter, then each frame keeps
 * a debris particle system around the player's ship. InitGame fills the fog, skybox and light
 * fields and caches the debris object and the ambient effect control that Update reads, so Update
 * does little until InitGame has run. While that ambient effect plays, the debris is parked at the
 * origin and every ship is flagged for close-range combat each frame.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLUnseenMSEncounter : PLPersistantEncounterInstance
{
	public PLUnseenMSEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 134;
	}

	public override void InitGame(int inHubID)
	{
		this.GameInitWithHubID = true;
		this.m_AmbientColor = new Color(0f, 0f, 0f);
		this.m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[8];
		this.m_FogColor = PLGlobal.Instance.SkyboxColors[8];
		this.m_FogAmt = 4.91f;
		this.m_FogMaxAmt = 0.2f;
		this.m_FogMultiplier = 0.06f;
		this.BattlefieldDebrisPS = GameObject.Find("BattlefieldDebrisPS");
		PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor = Color.Lerp(this.m_FogColor, Color.white, 0.2f);
		PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorRotation = Quaternion.Euler(35.5f, -94.8f, -75f);
		this.SpaceAmb = GameObject.Find("SpaceAmb_SFX").GetComponent<PLSpaceSimpleFXControl>();
		PLMusic.Instance.PlayMusic("mx_unseen_action1", false, false, false, true);
	}

	public override void Update()
	{
		base.Update();
		if (this.BattlefieldDebrisPS != null)
		{
			// Debris follows the player only while the ambient effect is idle. Velocity is per
			// second, so the factor 12 places it 12 seconds ahead: a velocity of (0, 0, 50) puts
			// it 600 units forward.
			if (PLEncounterManager.Instance.PlayerShip != null && this.SpaceAmb != null && !this.SpaceAmb.IsPlaying)
			{
				this.BattlefieldDebrisPS.transform.position = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position + PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.velocity * 12f;
			}
			else
			{
				this.BattlefieldDebrisPS.transform.position = Vector3.zero;
			}
		}
		if (this.SpaceAmb != null && this.SpaceAmb.IsPlaying)
		{
			foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values)
			{
				if (plshipInfoBase != null)
				{
					plshipInfoBase.FlagForCloseRangeCombat();
					if (plshipInfoBase.GetIsPlayerShip())
					{
						PLNetworkManager.Instance.CurrentGame.FlagForNoInteriorLight();
					}
				}
			}
		}
	}

	public override Vector3 GetPlayerStartLoc()
	{
		return new Vector3(-3000f, 5023f, -4569f);
	}

	private GameObject BattlefieldDebrisPS;

	public PLSpaceSimpleFXControl SpaceAmb;
}
