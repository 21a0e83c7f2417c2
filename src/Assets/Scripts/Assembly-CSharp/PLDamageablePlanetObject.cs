/*
 * A planet combat target that shows damage by switching among its Visuals models, flashes red when
 * hit, and runs a repair particle effect. It also reports repair and destruction to mission
 * objectives. Start caches each visual's original colours and emission state so the flash can be
 * undone. Update maps health to a visual index, copies health and message flags into
 * DPOPersistantData when it is set, and calls OnDestroyed at zero health. A Destroyable object is
 * also removed at that point. Enabled instances are kept in the static All list.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLDamageablePlanetObject : PLCombatTarget
{
	private struct VisualCachedInfo
	{
		public Color[] OriginalMaterialColors;

		public Color[] OriginalMaterialEmissiveColors;

		public MeshRenderer MeshRenderer;

		public bool[] EmissiveKeyworldEnabled;
	}

	/// <summary>
	/// Added in OnEnable and removed in OnDisable, so it lists only enabled instances.
	/// </summary>
	public static List<PLDamageablePlanetObject> All = new List<PLDamageablePlanetObject>();

	public GameObject[] Visuals;

	public GameObject RepairPSPrefab;

	public bool Damageable = true;

	public bool ShowDamageVisualEffectOnHit = true;

	private VisualCachedInfo[] VisualCachedInfos;

	public bool Repairable;

	public bool Destroyable;

	private bool ShowingDamageEffectThisFrame;

	/// <summary>
	/// Keeps the destroyed objective from firing more than once; restored from persistent data and
	/// written back each Update.
	/// </summary>
	private bool sentDestroyedObjectiveMessage;

	/// <summary>
	/// Keeps the repaired objective from firing more than once; kept in sync with persistent data
	/// the same way.
	/// </summary>
	private bool sentRepairedObjectiveMessage;

	public string ScriptName = "";

	public string UniqueNameForSaving = "";

	public PLDPOPersistantData DPOPersistantData;

	private GameObject MyRepairPSObject;

	private ParticleSystem MyRepairPS;

	public float LastRepairActiveTime;

	protected override void OnEnable()
	{
		base.OnEnable();
		All.Add(this);
	}

	public virtual void OnDisable()
	{
		All.Remove(this);
	}

	public override bool ShouldTakeDamage()
	{
		return base.ShouldTakeDamage() && Damageable;
	}

	public bool HasPersistantData()
	{
		return DPOPersistantData != null;
	}

	/// <summary>
	/// data must not be null. Update writes health and flags back into it each frame, so the object
	/// stays the live record.
	/// </summary>
	public void SetPersistantData(PLDPOPersistantData data)
	{
		DPOPersistantData = data;
		Health = data.Health;
		sentDestroyedObjectiveMessage = data.DestroyedMsgSent;
		sentRepairedObjectiveMessage = data.RepairedMsgSent;
	}

	protected override void Start()
	{
		base.Start();
		if (Visuals != null)
		{
			VisualCachedInfos = new VisualCachedInfo[Visuals.Length];
			for (int i = 0; i < Visuals.Length; i++)
			{
				// Only the first MeshRenderer in each visual's children is cached and flashed.
				VisualCachedInfos[i].MeshRenderer = Visuals[i].GetComponentInChildren<MeshRenderer>();
				if (VisualCachedInfos[i].MeshRenderer != null)
				{
					// Reading materials gives this renderer its own material instances, so the
					// flash does not recolour other objects that use the same materials.
					VisualCachedInfos[i].OriginalMaterialColors = new Color[VisualCachedInfos[i].MeshRenderer.materials.Length];
					VisualCachedInfos[i].OriginalMaterialEmissiveColors = new Color[VisualCachedInfos[i].MeshRenderer.materials.Length];
					VisualCachedInfos[i].EmissiveKeyworldEnabled = new bool[VisualCachedInfos[i].MeshRenderer.materials.Length];
					for (int j = 0; j < VisualCachedInfos[i].MeshRenderer.materials.Length; j++)
					{
						VisualCachedInfos[i].OriginalMaterialColors[j] = VisualCachedInfos[i].MeshRenderer.materials[j].color;
						VisualCachedInfos[i].OriginalMaterialEmissiveColors[j] = VisualCachedInfos[i].MeshRenderer.materials[j].GetColor("_EmissionColor");
						VisualCachedInfos[i].EmissiveKeyworldEnabled[j] = VisualCachedInfos[i].MeshRenderer.materials[j].IsKeywordEnabled("_EMISSION");
					}
				}
			}
		}
		if (RepairPSPrefab != null)
		{
			MyRepairPSObject = Object.Instantiate(RepairPSPrefab);
			MyRepairPSObject.transform.parent = base.transform;
			MyRepairPSObject.transform.localPosition = Vector3.zero;
			MyRepairPSObject.layer = base.gameObject.layer;
			MyRepairPS = MyRepairPSObject.GetComponent<ParticleSystem>();
		}
	}

	protected override void Update()
	{
		base.Update();
		if (MyRepairPS != null)
		{
			// Emits at 10 per second for 0.2 s after LastRepairActiveTime, which repair code is
			// expected to keep refreshing.
			if (Time.time - LastRepairActiveTime < 0.2f)
			{
				MyRepairPS.emissionRate = 10f;
			}
			else
			{
				MyRepairPS.emissionRate = 0f;
			}
		}
		if (Visuals != null)
		{
			// Damage fraction: 0 at full health, 1 at none. Example with 5 visuals: 0.1 gives
			// Ceil(0.4)=1, 0.6 gives Round(2.4)=2, 0.9 gives Floor(3.6)=3. Only full health shows
			// visual 0.
			float num = 1f - Mathf.Clamp01((float)Health / (float)MaxHealth);
			int num2 = 0;
			if (num < 0.5f)
			{
				num2 = Mathf.CeilToInt(Mathf.Lerp(0f, Visuals.Length - 1, num));
			}
			else if (Mathf.Abs(num - 0.5f) < 0.25f)
			{
				num2 = Mathf.RoundToInt(Mathf.Lerp(0f, Visuals.Length - 1, num));
			}
			else
			{
				num2 = Mathf.FloorToInt(Mathf.Lerp(0f, Visuals.Length - 1, num));
			}
			for (int i = 0; i < Visuals.Length; i++)
			{
				// Exactly the chosen visual is active.
				PLGlobal.SafeGameObjectSetActive(Visuals[i], i == num2);
			}
		}
		if (DPOPersistantData != null)
		{
			DPOPersistantData.DestroyedMsgSent = sentDestroyedObjectiveMessage;
			DPOPersistantData.RepairedMsgSent = sentRepairedObjectiveMessage;
			DPOPersistantData.Health = Health;
		}
		// The flash is applied once per hit window, within 0.1 s of LastDamageTakenTime. The flag
		// stops it being re-applied every frame and makes the else branch restore the cached
		// values once.
		if (Time.time - LastDamageTakenTime < 0.1f && ShowDamageVisualEffectOnHit)
		{
			if (!ShowingDamageEffectThisFrame)
			{
				ShowingDamageEffectThisFrame = true;
				for (int j = 0; j < Visuals.Length; j++)
				{
					if (VisualCachedInfos[j].MeshRenderer == null)
					{
						continue;
					}
					Material[] materials = VisualCachedInfos[j].MeshRenderer.materials;
					foreach (Material material in materials)
					{
						material.color = Color.red;
						material.SetColor("_EmissionColor", Color.red * 0.25f);
						material.EnableKeyword("_EMISSION");
					}
				}
			}
		}
		else if (ShowingDamageEffectThisFrame)
		{
			ShowingDamageEffectThisFrame = false;
			for (int l = 0; l < Visuals.Length; l++)
			{
				if (VisualCachedInfos[l].MeshRenderer == null)
				{
					continue;
				}
				for (int m = 0; m < VisualCachedInfos[l].MeshRenderer.materials.Length; m++)
				{
					VisualCachedInfos[l].MeshRenderer.materials[m].color = VisualCachedInfos[l].OriginalMaterialColors[m];
					VisualCachedInfos[l].MeshRenderer.materials[m].SetColor("_EmissionColor", VisualCachedInfos[l].OriginalMaterialEmissiveColors[m]);
					if (VisualCachedInfos[l].EmissiveKeyworldEnabled[m])
					{
						VisualCachedInfos[l].MeshRenderer.materials[m].EnableKeyword("_EMISSION");
					}
					else
					{
						VisualCachedInfos[l].MeshRenderer.materials[m].DisableKeyword("_EMISSION");
					}
				}
			}
		}
		// The 0.9999 threshold lets health that is only near MaxHealth through float rounding
		// still count as repaired.
		if (Repairable && (float)Health / (float)MaxHealth >= 0.9999f && !sentRepairedObjectiveMessage)
		{
			sentRepairedObjectiveMessage = true;
			PLMissionObjective_RepairPlanetObject.OnPlanetObjectRepaired(this);
		}
		if (Destroyable)
		{
			// A networked object is removed with PhotonNetwork.Destroy so all clients lose it;
			// otherwise it is destroyed locally.
			if (Health <= 0.001f)
			{
				OnDestroyed();
				if (photonView != null)
				{
					PhotonNetwork.Destroy(base.gameObject);
				}
				else
				{
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
		}
		else if (Health <= 0.001f)
		{
			// A non-destroyable object calls this every frame it stays at zero health. The message
			// flag limits the objective to one report.
			OnDestroyed();
		}
	}

	/// <summary>
	/// Reports destruction once, sets the Animator's IsDead bool, and disables any dialogue and
	/// look-at components on the object.
	/// </summary>
	private void OnDestroyed()
	{
		if (!sentDestroyedObjectiveMessage)
		{
			sentDestroyedObjectiveMessage = true;
			PLMissionObjective_DestroyPlanetObject.OnPlanetObjectDestroyed(this);
		}
		Animator component = GetComponent<Animator>();
		PLDialogueActorInstance component2 = GetComponent<PLDialogueActorInstance>();
		PLLookAtPlayer component3 = GetComponent<PLLookAtPlayer>();
		if (component != null)
		{
			component.SetBool("IsDead", true);
		}
		if (component2 != null)
		{
			component2.enabled = false;
		}
		if (component3 != null)
		{
			component3.enabled = false;
		}
	}
}
