/*
 * Defines a plasma turret with fixed base stats. After each shot it doubles the speed of every
 * animation state on its spawned turret.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLBasicTurret : PLTurret
{
	public PLBasicTurret(int inLevel = 0, int inSubTypeData = 0)
	{
		Name = "Plasma Turret";
		Desc = "A standard armament that can be found on many ships. It is known for its fast firing capability and high damage.";
		m_Damage = 80f;
		SubType = 12;
		m_MarketPrice = 2800;
		m_MaxPowerUsage_Watts = 4000f;
		m_ProjSpeed = 550f;
		FireDelay = 2.1f;
		TurretRange = 4000f;
		CargoVisualPrefabID = 3;
		Level = inLevel;
		FireTurretSoundSFX = "play_ship_generic_external_weapon_railgun_shoot";
	}

	/// <summary>
	/// The base firing logic runs first. The speed change touches only the animation and is
	/// reapplied on each shot.
	/// </summary>
	public override void Fire(int inProjID, Vector3 dir)
	{
		base.Fire(inProjID, dir);
		if (TurretInstance != null)
		{
			foreach (AnimationState item in TurretInstance.GetComponent<Animation>())
			{
				item.speed = 2f;
			}
		}
	}

	protected override string GetTurretPrefabPath()
	{
		return "NetworkPrefabs/Component_Prefabs/Turret";
	}
}
