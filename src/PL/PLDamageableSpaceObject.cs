/*
 * A networked space target with health that shows one of several damage-stage visuals, flashes red
 * when hit and runs its destruction steps once. Instances join the static All list while enabled,
 * and on the master client Start gives each one a space target ID and registers it with the
 * encounter manager. Start caches every visual's original material colours, so Update can restore
 * them after the 0.1-second hit flash. Each frame Update chooses a visual from the health
 * fraction, trails SlowHealth after Health, copies state into any persistent data and calls
 * OnDestroyed at zero health. The owner streams the ID, health and destroyed flag to the other
 * clients, and collisions with projectiles or ships route damage through TakeDamage_Location.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class PLDamageableSpaceObject : PLSpaceTarget
{
	/// <summary>
	/// Registry of enabled instances: OnEnable adds each one and OnDisable removes it.
	/// </summary>
	public static List<PLDamageableSpaceObject> All = new List<PLDamageableSpaceObject>();

	public GameObject[] Visuals;

	/// <summary>
	/// One entry per Visuals index, built in Start, so it is null until Start has run. Entries for
	/// missing visuals, or visuals without a MeshRenderer, keep null arrays.
	/// </summary>
	private VisualCachedInfo[] VisualCachedInfos;

	public bool Destroyable;

	public bool StayVisibleWhenDestroyed;

	public bool ExplodeOnTouch;

	private bool m_Destroyed;

	/// <summary>
	/// Stays true for the whole flash, not one frame, so the red is applied once per hit and the
	/// colours are restored once afterwards.
	/// </summary>
	private bool ShowingDamageEffectThisFrame;

	private Renderer m_MyRenderer;

	private Collider m_MyCollider;

	private PLSpaceTurret m_SpaceTurret;

	/// <summary>
	/// Set after the first search even if nothing is found, so GetRelevantCollider searches the
	/// hierarchy at most once.
	/// </summary>
	private bool ChildVisualCollider_HasPerformedSearch;

	private Collider ChildVisualCollider;

	public bool Destroyed
	{
		get
		{
			return this.m_Destroyed;
		}
		set
		{
			this.m_Destroyed = value;
		}
	}

	public bool HideVisuals
	{
		get
		{
			return this.m_HideVisuals;
		}
		set
		{
			this.m_HideVisuals = value;
		}
	}

	private void OnEnable()
	{
		All.Add(this);
	}

    public void OnDisable()
    {
        All.Remove(this);
    }

    /// <summary>
    /// VisualCachedInfo is a struct, but its colour array is a reference, so writing through the
    /// local copy updates the cached array that Update restores from. matIndex must fall within
    /// that renderer's material count.
    /// </summary>
    public void Set_OriginalMaterialColor_ForRenderer(Renderer renderer, Color originalMatColor, int matIndex)
	{
		VisualCachedInfo[] visualCachedInfos = this.VisualCachedInfos;
		for (int i = 0; i < visualCachedInfos.Length; i++)
		{
			VisualCachedInfo visualCachedInfo = visualCachedInfos[i];
			if (visualCachedInfo.MeshRenderer == renderer)
			{
				visualCachedInfo.OriginalMaterialColors[matIndex] = originalMatColor;
			}
		}
	}

	public bool ContainsRenderer(Renderer renderer)
	{
		VisualCachedInfo[] visualCachedInfos = this.VisualCachedInfos;
		for (int i = 0; i < visualCachedInfos.Length; i++)
		{
			if (visualCachedInfos[i].MeshRenderer == renderer)
			{
				return true;
			}
		}
		return false;
	}

	public override float LastTookDamageTime()
	{
		return this.LastDamageTakenTime;
	}

	public bool HasPersistantData()
	{
		return this.DSOPersistantData != null;
	}

	public override string GetNameForUI()
	{
		return PLLocalize.Localize(this.DisplayName, false);
	}

	public override float GetHPAlphaCurrent()
	{
		// Example: 250 health out of 1000 gives 0.25 for the health bar.
		return Mathf.Clamp01(this.Health / this.MaxHealth);
	}

	public override float GetSlowHPAlphaCurrent()
	{
		// SlowHealth lags behind Health (see Update), which lets a second bar show recent loss.
		return Mathf.Clamp01(this.SlowHealth / this.MaxHealth);
	}

	/// <summary>
	/// Update writes health and the objective flag back into this same object every frame. The
	/// destroyed state is restored only for Destroyable objects.
	/// </summary>
	public void SetPersistantData(PLDSOPersistantData data)
	{
		this.DSOPersistantData = data;
		this.Health = (float)data.Health;
		this.sentDestroyedObjectiveMessage = data.DestroyedMsgSent;
		if (this.Destroyable)
		{
			this.m_Destroyed = data.DestroyedMsgSent;
		}
	}

	public override bool SpaceTarget_HighlightNow()
	{
		// Highlights for 2 seconds after HighlightStartTime; its default of -100 keeps the object
		// unhighlighted at start.
		return Time.time - this.HighlightStartTime < 2f;
	}

	public override bool IsVisibleToPlayersInUI()
	{
		return base.IsVisibleToPlayersInUI() && !this.m_Destroyed && this.Health > 0.01f && !this.HideVisuals && this.VisibleToPlayers;
	}

	public override bool SpaceTarget_ShowOnRightSide()
	{
		// Listed only while the player ship and its sensor object exist. If the owning ship has a
		// sensor object, that sensor must also be detected by the player ship.
		return !this.m_Destroyed && !this.HideVisuals && this.VisibleToPlayers && !(PLEncounterManager.Instance.PlayerShip == null) && !(PLEncounterManager.Instance.PlayerShip.MySensorObjectShip == null) && base.gameObject.activeSelf && (this.Ship == null || this.Ship.MySensorObjectShip == null || this.Ship.MySensorObjectShip.IsDetectedBy(PLEncounterManager.Instance.PlayerShip));
	}

	public override PLShipInfoBase GetRelativeShipForAI()
	{
		return this.Ship;
	}

	protected override void Start()
	{
		base.Start();
		this.m_MyRenderer = base.GetComponent<Renderer>();
		this.m_MyCollider = base.GetComponent<Collider>();
		this.m_SpaceTurret = base.GetComponent<PLSpaceTurret>();
		if (this.ExplosionChildObject != null)
		{
			this.ExplosionChildObject.SetActive(false);
		}
		// The arrays stay parallel: index i of VisualCachedInfos describes Visuals[i].
		this.VisualCachedInfos = new VisualCachedInfo[this.Visuals.Length];
		// Only the master client assigns IDs; other clients learn them from OnPhotonSerializeView.
		if (PhotonNetwork.isMasterClient)
		{
			this.m_SpaceTargetID = PLServer.ServerSpaceTargetIDCounter++;
			PLEncounterManager.Instance.AllSpaceTargets.Add((int)this.m_SpaceTargetID, this);
		}
		for (int i = 0; i < this.Visuals.Length; i++)
		{
			if (this.Visuals[i] != null)
			{
				this.VisualCachedInfos[i].MeshRenderer = this.Visuals[i].GetComponentInChildren<MeshRenderer>();
				if (this.VisualCachedInfos[i].MeshRenderer != null)
				{
					this.VisualCachedInfos[i].OriginalMaterialColors = new Color[this.VisualCachedInfos[i].MeshRenderer.sharedMaterials.Length];
					this.VisualCachedInfos[i].OriginalMaterialEmissiveColors = new Color[this.VisualCachedInfos[i].MeshRenderer.sharedMaterials.Length];
					this.VisualCachedInfos[i].EmissiveKeyworldEnabled = new bool[this.VisualCachedInfos[i].MeshRenderer.sharedMaterials.Length];
					for (int j = 0; j < this.VisualCachedInfos[i].MeshRenderer.sharedMaterials.Length; j++)
					{
						// Reads from sharedMaterials before any flash has run, so the cached
						// values are the unflashed colours used for restoring.
						this.VisualCachedInfos[i].OriginalMaterialColors[j] = this.VisualCachedInfos[i].MeshRenderer.sharedMaterials[j].color;
						this.VisualCachedInfos[i].OriginalMaterialEmissiveColors[j] = this.VisualCachedInfos[i].MeshRenderer.sharedMaterials[j].GetColor("_EmissionColor");
						this.VisualCachedInfos[i].EmissiveKeyworldEnabled[j] = this.VisualCachedInfos[i].MeshRenderer.sharedMaterials[j].IsKeywordEnabled("_EMISSION");
					}
				}
			}
		}
	}

	public override void TakeDamage(float damage)
	{
		// When Damageable is false, TakeDamage and NetTakeDamage do nothing.
		if (!this.Damageable)
		{
			return;
		}
		base.TakeDamage(damage);
		this.LastDamageTakenTime = Time.time;
		this.Health -= damage;
		// Example: 100 health hit for 250 gives -150, which is clamped to 0, so Update sees zero
		// health.
		this.Health = Mathf.Clamp(this.Health, 0f, this.MaxHealth);
	}

	[PunRPC]
	public override void TakeDamage_Location(float damage, Vector3 hitPoint, Vector3 hitNormal)
	{
		base.TakeDamage_Location(damage, hitPoint, hitNormal);
		if (this.Ship != null)
		{
			this.Ship.OnChildDSODamage(this, hitPoint, hitNormal);
		}
	}

	[PunRPC]
	public void NetTakeDamage(float damage)
	{
		this.TakeDamage(damage);
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (this.ExplodeOnTouch)
		{
			// Any collision at all, projectiles included, drops health below the 0.001 threshold,
			// so the next Update destroys the object.
			this.Health = -1f;
		}
		// A live projectile explodes at the first contact point. Other contacts count only if they
		// are ship collisions handled by the master client.
		if (collision.collider.transform.CompareTag("Projectile"))
		{
			PLProjectile component = collision.collider.gameObject.GetComponent<PLProjectile>();
			if (component != null && component.GetLifeTime() > 0f)
			{
				component.Explode(this, collision.contacts[0].point, collision.contacts[0].normal);
				return;
			}
		}
		else if (collision.relativeVelocity.magnitude > 3f && PhotonNetwork.isMasterClient && collision.collider.GetComponentInParent<PLShipInfoBase>())
		{
			// Example: a relative speed of 30 gives (30 - 20) * 20 = 200 damage. Speeds between 3
			// and 20.05 deal the minimum of 1, and speeds of 45 or more are capped at 500.
			float damage = Mathf.Clamp((collision.relativeVelocity.magnitude - 20f) * 20f, 1f, 500f);
			this.TakeDamage_Location(damage, collision.contacts[0].point, collision.contacts[0].normal);
		}
	}

	public override Collider GetRelevantCollider()
	{
		// Prefers this object's own collider, then a marked collider under the first visual, then
		// one anywhere in the hierarchy.
		if (this.m_MyCollider != null)
		{
			return this.m_MyCollider;
		}
		if (!this.ChildVisualCollider_HasPerformedSearch)
		{
			this.ChildVisualCollider_HasPerformedSearch = true;
			if (this.Visuals.Length > 0 && this.Visuals[0] != null)
			{
				PLDamageableSpaceObject_Collider componentInChildren = this.Visuals[0].GetComponentInChildren<PLDamageableSpaceObject_Collider>();
				if (componentInChildren != null && componentInChildren.GetComponent<Collider>() != null)
				{
					this.ChildVisualCollider = componentInChildren.GetComponent<Collider>();
					return this.ChildVisualCollider;
				}
			}
			PLDamageableSpaceObject_Collider componentInChildren2 = base.gameObject.GetComponentInChildren<PLDamageableSpaceObject_Collider>();
			if (componentInChildren2 != null)
			{
				this.ChildVisualCollider = componentInChildren2.GetComponent<Collider>();
			}
		}
		return this.ChildVisualCollider;
	}

	protected override void Update()
	{
		base.Update();
		// num is the damage fraction. Example with 5 visuals: num 0.3 gives Lerp 1.2, rounded up
		// to index 2; num 0.6 gives 2.4, rounded to 2; num 0.8 gives 3.2, rounded down to 3.
		float num = 1f - Mathf.Clamp01(this.Health / this.MaxHealth);
		int num2 = 0;
		if (num < 0.5f)
		{
			num2 = Mathf.CeilToInt(Mathf.Lerp(0f, (float)(this.Visuals.Length - 1), num));
		}
		else if (Mathf.Abs(num - 0.5f) < 0.25f)
		{
			num2 = Mathf.RoundToInt(Mathf.Lerp(0f, (float)(this.Visuals.Length - 1), num));
		}
		else
		{
			num2 = Mathf.FloorToInt(Mathf.Lerp(0f, (float)(this.Visuals.Length - 1), num));
		}
		// Each frame SlowHealth closes deltaTime of the gap to Health, so it catches up over
		// roughly a second.
		this.SlowHealth = Mathf.Lerp(this.SlowHealth, this.Health, Time.deltaTime);
		for (int i = 0; i < this.Visuals.Length; i++)
		{
			if (this.HideVisuals)
			{
				PLGlobal.SafeGameObjectSetActive(this.Visuals[i], false);
			}
			else if (this.m_Destroyed && !this.StayVisibleWhenDestroyed)
			{
				PLGlobal.SafeGameObjectSetActive(this.Visuals[i], false);
			}
			else if (this.Visuals.Length > num2)
			{
				// Visuals listed more than once stay active when any of their entries is the
				// chosen one.
				PLGlobal.SafeGameObjectSetActive(this.Visuals[i], i == num2 || this.Visuals[i] == this.Visuals[num2]);
			}
			else
			{
				PLGlobal.SafeGameObjectSetActive(this.Visuals[i], i == num2);
			}
		}
		if (this.m_MyRenderer != null)
		{
			// Once destroyed, the renderer and collider are off unless StayVisibleWhenDestroyed is
			// set.
			this.m_MyRenderer.enabled = ((!this.m_Destroyed || this.StayVisibleWhenDestroyed) && !this.HideVisuals);
		}
		if (this.m_MyCollider != null)
		{
			this.m_MyCollider.enabled = ((!this.m_Destroyed || this.StayVisibleWhenDestroyed) && !this.HideVisuals);
		}
		if (this.DSOPersistantData != null)
		{
			this.DSOPersistantData.DestroyedMsgSent = this.sentDestroyedObjectiveMessage;
			this.DSOPersistantData.Health = this.Health;
		}
		// Hit flash: for 0.1 s after damage, the renderers' materials turn red and emissive; the
		// first frame after that window restores them.
		if (Time.time - this.LastDamageTakenTime < 0.1f && this.ShowDamageVisualEffectOnHit)
		{
			if (!this.ShowingDamageEffectThisFrame)
			{
				this.ShowingDamageEffectThisFrame = true;
				for (int j = 0; j < this.Visuals.Length; j++)
				{
					if (!(this.Visuals[j] == null) && !(this.VisualCachedInfos[j].MeshRenderer == null))
					{
						// The renderer's materials property returns per-renderer instances, so the
						// flash does not change shared materials used by other objects.
						Material[] materials = this.VisualCachedInfos[j].MeshRenderer.materials;
						for (int k = 0; k < materials.Length; k++)
						{
							Material mat = materials[k];
							mat.color = Color.red;
							mat.SetColor("_EmissionColor", Color.red * 0.25f);
							mat.EnableKeyword("_EMISSION");
						}
					}
				}
			}
		}
		else if (this.ShowingDamageEffectThisFrame)
		{
			this.ShowingDamageEffectThisFrame = false;
			for (int l = 0; l < this.Visuals.Length; l++)
			{
				if (!(this.Visuals[l] == null) && !(this.VisualCachedInfos[l].MeshRenderer == null))
				{
					// Restoring indexes the arrays cached from sharedMaterials in Start, so the
					// material count must not change after Start.
					for (int m = 0; m < this.VisualCachedInfos[l].MeshRenderer.materials.Length; m++)
					{
						this.VisualCachedInfos[l].MeshRenderer.materials[m].color = this.VisualCachedInfos[l].OriginalMaterialColors[m];
						this.VisualCachedInfos[l].MeshRenderer.materials[m].SetColor("_EmissionColor", this.VisualCachedInfos[l].OriginalMaterialEmissiveColors[m]);
						if (this.VisualCachedInfos[l].EmissiveKeyworldEnabled[m])
						{
							this.VisualCachedInfos[l].MeshRenderer.materials[m].EnableKeyword("_EMISSION");
						}
						else
						{
							this.VisualCachedInfos[l].MeshRenderer.materials[m].DisableKeyword("_EMISSION");
						}
					}
				}
			}
		}
		if (this.Destroyable)
		{
			// Only the owner, or an object with no PhotonView, destroys itself. m_Destroyed is set
			// after OnDestroyed so that call still notifies the ship. Other clients follow through
			// OnPhotonSerializeView.
			if (this.Health <= 0.001f && (this.photonView == null || this.photonView.isMine))
			{
				this.OnDestroyed();
				this.m_Destroyed = true;
				return;
			}
		}
		else if (this.Health <= 0.001f)
		{
			// Non-destroyable objects never set m_Destroyed, so they stay visible, and OnDestroyed
			// runs every frame their health is at zero; its one-shot guards keep the objective,
			// explosion and sound from repeating.
			this.OnDestroyed();
		}
	}

	protected virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			// The write order (ID, health, destroyed) must match the read order below.
			stream.SendNext((int)this.m_SpaceTargetID);
			stream.SendNext(this.Health);
			stream.SendNext(this.m_Destroyed);
			return;
		}
		int receivedID = (int)stream.ReceiveNext();
		// When the ID received from the owner differs, the encounter registry is re-keyed under
		// it, replacing an existing entry or adding a new one.
		if (receivedID != this.SpaceTargetID)
		{
			this.SpaceTargetID = receivedID;
			if (PLEncounterManager.Instance.AllSpaceTargets.ContainsKey(this.SpaceTargetID))
			{
				PLEncounterManager.Instance.AllSpaceTargets[this.SpaceTargetID] = this;
			}
			else
			{
				PLEncounterManager.Instance.AllSpaceTargets.Add(this.SpaceTargetID, this);
			}
		}
		this.Health = (float)stream.ReceiveNext();
		bool receivedDestroyed = (bool)stream.ReceiveNext();
		// Only a change from not destroyed to destroyed runs OnDestroyed; a received false never
		// revives the object.
		if (!this.m_Destroyed && receivedDestroyed)
		{
			this.OnDestroyed();
			this.m_Destroyed = true;
		}
	}

	protected virtual void OnDestroyed()
	{
		// Reports the destroy objective once. The flag is also restored by SetPersistantData, so a
		// reloaded object that was already destroyed does not report again.
		if (!this.sentDestroyedObjectiveMessage)
		{
			this.sentDestroyedObjectiveMessage = true;
			PLMissionObjective_DestroySpaceObject.OnSpaceObjectDestroyed(this);
		}
		// The ship is told only while the object is not yet flagged destroyed.
		if (!this.m_Destroyed && this.Ship != null)
		{
			this.Ship.OnChildDSODestroyed(this);
		}
		if (this.ExplosionChildObject != null)
		{
			// The explosion is detached before it plays, so hiding this object does not hide it.
			// Clearing the field keeps it from playing twice.
			this.ExplosionChildObject.transform.SetParent(null, true);
			this.ExplosionChildObject.SetActive(true);
			ParticleSystem explosionParticles = this.ExplosionChildObject.GetComponent<ParticleSystem>();
			if (explosionParticles != null)
			{
				explosionParticles.Play(true);
			}
			this.ExplosionChildObject = null;
		}
		if (!string.IsNullOrEmpty(this.WwiseDestroyEvent))
		{
			PLMusic.PostEvent(this.WwiseDestroyEvent, base.gameObject);
			// Clearing the event name keeps the destroy sound from posting again.
			this.WwiseDestroyEvent = "";
		}
		if (this.m_SpaceTurret != null)
		{
			// A destroyed turret drops its target and stops firing.
			this.m_SpaceTurret.MyTargetingComponent = null;
			this.m_SpaceTurret.ActiveTarget = null;
			this.m_SpaceTurret.ShouldFireOnActiveTarget = false;
		}
	}

	/// <summary>
	/// Per-visual cache: each array is indexed by material slot of that visual's MeshRenderer.
	/// </summary>
	private struct VisualCachedInfo
	{
		public Color[] OriginalMaterialColors;		
		public Color[] OriginalMaterialEmissiveColors;
		public MeshRenderer MeshRenderer;
		public bool[] EmissiveKeyworldEnabled;
	}

	public bool Damageable = true;

	public GameObject ExplosionChildObject;

	public bool ShowDamageVisualEffectOnHit = true;

	public string ScriptName = "";

	public string UniqueNameForSaving = "";

	public string WwiseDestroyEvent = "";

	public string DisplayName = "";

	public bool VisibleToPlayers = true;

	public float HighlightStartTime = -100f;

	public float Health = 1000f;

	public float MaxHealth = 1000f;

	public float SlowHealth = 1000f;

	public PLShipInfoBase Ship;

	public float LastDamageTakenTime;

	private bool m_HideVisuals;

	private bool sentDestroyedObjectiveMessage;

	private PLDSOPersistantData DSOPersistantData;
}
