/*
 * Pickup whose ship component is rolled at random: SetupRandComp stores the rolled component as a
 * hash, and Update rebuilds the component from that hash, spawns its cargo visual once, mirrors
 * PickedUp into encounter data and toggles visibility. Nothing appears until RandCompSetup is
 * true, so a roll that creates nothing leaves an empty pickup.
 */
using System;
using UnityEngine;
public partial class PLPickupRandomComponent : MonoBehaviour
{
	public void SetupRandComp()
	{
		// num is passed as the first argument to the chosen CreateRandom, and num3 is the modulus
		// that limits which component types the roll can reach.
		float num = 3f;
		int num2 = UnityEngine.Random.Range(0, 5000000);
		int num3 = -1;
		PLShipComponent plshipComponent = null;
		// Rarity sets both values: uncommon gives 14 and 4, rare 17 and 2, ultra rare 19 and 1,
		// and anything else 11 and 7, so common rolls can reach only the reactor, shield, warp
		// drive, hull and CPU cases.
		switch (this.Rarity)
		{
		case PickupRandomCompRarity.E_UNCOMMON:
			num3 = 14;
			num = 4f;
			break;
		case PickupRandomCompRarity.E_RARE:
			num3 = 17;
			num = 2f;
			break;
		case PickupRandomCompRarity.E_ULTRA_RARE:
			num3 = 19;
			num = 1f;
			break;
		default:
			num3 = 11;
			num = 7f;
			break;
		}
		if (PLServer.Instance != null)
		{
			// Chaos level scales num down by 10% per level, capped at 80%; chaos 3 turns the
			// common 7 into 4.9.
			num *= 1f - Mathf.Clamp((float)PLServer.Instance.ChaosLevel * 0.1f, 0f, 0.8f);
		}
		// Only 20 of 50 draws, 40%, create a component at all.
		if (UnityEngine.Random.Range(0, 50) < 20)
		{
			// The remainder picks the type: with rare, num2 = 1234567 gives 1234567 mod 17 = 10,
			// which creates a CPU.
			switch (num2 % num3)
			{
			case 0:
			case 1:
			case 2:
				plshipComponent = PLReactor.CreateRandom(num, UnityEngine.Random.Range(0, 50000000));
				break;
			case 3:
			case 4:
				plshipComponent = PLShieldGenerator.CreateRandom(num, UnityEngine.Random.Range(0, 50000000));
				break;
			case 5:
			case 6:
				plshipComponent = PLWarpDrive.CreateRandom(num, UnityEngine.Random.Range(0, 50000000));
				break;
			case 7:
			case 8:
				plshipComponent = PLHull.CreateRandom(num, UnityEngine.Random.Range(0, 50000000));
				break;
			case 9:
			case 10:
				plshipComponent = PLCPU.CreateRandom(num, UnityEngine.Random.Range(0, 50000000));
				break;
			case 11:
			case 12:
				plshipComponent = PLShieldGenerator.CreateRandom(num, UnityEngine.Random.Range(0, 50000000));
				break;
			case 14:
				plshipComponent = PLTurret.CreateRandom(num, UnityEngine.Random.Range(0, 50000000));
				break;
			case 15:
				plshipComponent = PLThruster.CreateRandom(num, UnityEngine.Random.Range(0, 50000000));
				break;
			case 16:
				plshipComponent = PLTrackerMissile.CreateRandom(num, UnityEngine.Random.Range(0, 50000000));
				break;
			case 17:
				plshipComponent = PLTurret.CreateRandom(num, UnityEngine.Random.Range(0, 50000000));
				break;
			case 18:
				plshipComponent = PLNuclearDevice.CreateRandom(num, UnityEngine.Random.Range(0, 50000000));
				break;
			}
		}
		// Only a roll that creates a component marks the pickup as set up; Update later rebuilds
		// the component from the stored hash.
		if (plshipComponent != null)
		{
			this.RandCompSetup = true;
			this.RandComp = (int)plshipComponent.getHash();
		}
	}
	private void Update()
	{
		if (this.MyPEI != null && this.PickupID != -1)
		{
			this.MyPEI.MyPersistantData.PickupRandomComponentPersistantData[this.PickupID] = this.PickedUp;
		}
		if (this.m_InternalComp == null)
		{
			if (this.RandCompSetup)
			{
				this.m_InternalComp = (PLWare.CreateFromHash(1, this.RandComp) as PLShipComponent);
			}
		}
		// The cargo visual is created once, indexed by the component's CargoVisualPrefabID minus
		// one, and parented here with zero local offset and rotation, unit scale and this object's
		// layer.
		if (this.m_InternalComp != null && !this.HasSetupVisualObject)
		{
			this.HasSetupVisualObject = true;
			this.VisibleObject = (UnityEngine.Object.Instantiate(PLGlobal.Instance.CargoVisualPrefabs[this.m_InternalComp.CargoVisualPrefabID - 1], base.transform.position, base.transform.rotation) as GameObject);
			this.VisibleObject.layer = base.gameObject.layer;
			this.VisibleObject.transform.parent = base.transform;
			this.VisibleObject.transform.localPosition = Vector3.zero;
			this.VisibleObject.transform.localScale = Vector3.one;
			this.VisibleObject.transform.localRotation = Quaternion.identity;
		}
		if (this.VisibleObject != null)
		{
			if (this.m_PickedUp)
			{
				if (this.VisibleObject.activeSelf)
				{
					this.VisibleObject.SetActive(false);
				}
			}
			else if (!this.VisibleObject.activeSelf)
			{
				this.VisibleObject.SetActive(true);
			}
		}
	}
	public bool RandCompSetup
	{
		get
		{
			return this.m_RandCompSetup;
		}
		set
		{
			this.m_RandCompSetup = value;
		}
	}
	public int RandComp
	{
		get
		{
			return this.m_RandComp;
		}
		set
		{
			this.m_RandComp = value;
		}
	}
	public bool PickedUp
	{
		get
		{
			return this.m_PickedUp;
		}
		set
		{
			this.m_PickedUp = value;
		}
	}
	public int PickupID
	{
		get
		{
			return this.m_PickupID;
		}
		set
		{
			this.m_PickupID = value;
		}
	}
	public PLShipComponent GetInternalComp()
	{
		return this.m_InternalComp;
	}
	public string GetCompName()
	{
		if (this.m_InternalComp != null)
		{
			return this.m_InternalComp.GetItemName(false);
		}
		return "";
	}
	public PLPersistantEncounterInstance MyPEI;
	public PickupRandomCompRarity Rarity;
	private GameObject VisibleObject;
	private PLShipComponent m_InternalComp;
	private bool m_PickedUp;
	private bool HasSetupVisualObject;
	private int m_RandComp;
	private bool m_RandCompSetup;
	public PLInterior MyInterior;
	private int m_PickupID = -1;
}
