/*
 * Serves as the base for gun items that launch physics grenades over the network and detonate them
 * on demand. Each frame OnActive decides two things from player input, or from AI state for bots:
 * whether to explode every live grenade through the secondary attack, and whether to launch a new
 * one through the primary attack. A launch is gated by ammo, FireDelay and MaxGrenadeCount. It
 * tells other clients by RPC, plays local effects through FireShot, spawns a networked grenade and
 * records it in GrenadeInstances. OnUpdate prunes destroyed grenades so the cap check counts only
 * live ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PLPawnItem_LauncherBase : PLPawnItem_Gun
{
	protected string GrenadePrefabName;

	/// <summary>
	/// Holds the grenades fired by this launcher that have not yet been detonated or destroyed. Its
	/// Count is compared against MaxGrenadeCount before each shot.
	/// </summary>
	protected List<PLGrenadeInstance> GrenadeInstances = new List<PLGrenadeInstance>();

	public float GrenadePower = 40f;

	protected string GrenadeLauncherShootEvent = "play_sx_player_item_grenadelauncher_shoot";

	protected int MaxGrenadeCount = 5;

	protected float FireDelay = 1f;

	public PLPawnItem_LauncherBase(EPawnItemType pawnItemType)
		: base(pawnItemType)
	{
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		// Destroyed Unity objects compare equal to null, so this removes grenades that exploded or
		// were removed elsewhere and frees room under the cap.
		GrenadeInstances.RemoveAll((PLGrenadeInstance item) => item == null);
	}

	/// <summary>
	/// Each GRENADE_DMG_UP effect adds 0.25 times its strength to a multiplier that starts at 1,
	/// and each item level adds 15%. For example, GrenadePower 40 with one effect of strength 2 at
	/// Level 2 gives 40 * 1.5 * 1.3 = 78.
	/// </summary>
	public float CalcGrenadePower()
	{
		float num = 1f;
		if (MySetupPawn != null)
		{
			// Iterates an array copy of the status effects rather than the live list.
			PawnStatusEffect[] myStatusEffects = MySetupPawn.MyStatusEffects.ToArray();
			foreach (PawnStatusEffect pawnStatusEffect in myStatusEffects)
			{
				if (pawnStatusEffect != null && pawnStatusEffect.Type == EPawnStatusEffectType.GRENADE_DMG_UP)
				{
					num += 0.25f * pawnStatusEffect.Strength;
				}
			}
		}
		return GrenadePower * num * (1f + 0.15f * (float)Level);
	}

	public List<PLGrenadeInstance> GetGrenades()
	{
		// Returns the live list, not a copy, so callers that change it also change the grenade cap
		// count.
		return GrenadeInstances;
	}

	public override void OnActive()
	{
		base.OnActive();
		// Detonation needs the local player to release the secondary attack with the camera in
		// LocalPawn mode, and with no main menu, tab menu, dialogue, target container, order menu
		// or virtual keyboard open.
		bool flag = PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.Attack2) && MySetupPawn.GetPlayer() == PLNetworkManager.Instance.LocalPlayer && !PLNetworkManager.Instance.MainMenu.IsActive() && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && PLCameraSystem.Instance != null && PLCameraSystem.Instance.GetModeString() == "LocalPawn" && PLTabMenu.Instance != null && !PLTabMenu.Instance.TabMenuActive && PLTabMenu.Instance.DialogueMenu != null && PLTabMenu.Instance.DialogueMenu.CurrentActorInstance == null && PLTabMenu.Instance.TargetContainer == null && !PLTabMenu.Instance.IsDisplayingOrderMenu() && !PLVirtualKeyboard.Instance.Visuals.activeSelf;
		// Bots on the master client ignore input and detonate once the summed detonation scores of
		// their grenades exceed 1.
		if (MySetupPawn.MyPlayer.IsBot && PhotonNetwork.isMasterClient)
		{
			flag = false;
			float num = 0f;
			foreach (PLGrenadeInstance grenadeInstance in GrenadeInstances)
			{
				if (grenadeInstance != null)
				{
					num += grenadeInstance.CalculateDetonationScore();
				}
			}
			if (num > 1f)
			{
				flag = true;
			}
		}
		if (flag)
		{
			foreach (PLGrenadeInstance grenadeInstance2 in GrenadeInstances)
			{
				if (grenadeInstance2 != null)
				{
					// The Explode RPC targets all clients, including this one.
					grenadeInstance2.photonView.RPC("Explode", PhotonTargets.All);
				}
			}
			// Clearing the list immediately lets new shots go out without waiting for OnUpdate's
			// null pruning.
			GrenadeInstances.Clear();
		}
		// Firing needs the primary attack released under similar UI conditions, plus no active
		// screen and a closed starmap. A free mouse cursor blocks firing unless jetpack visuals
		// are shown.
		bool flag2 = (!PLStandaloneInputModule.MouseCursorInFreeMode || MySetupPawn.ShowJetpackVisuals) && (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.Attack1) && MySetupPawn.MyActiveScreen == null && MySetupPawn.GetPlayer() == PLNetworkManager.Instance.LocalPlayer && !PLNetworkManager.Instance.MainMenu.IsActive() && PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0 && PLCameraSystem.Instance != null && PLCameraSystem.Instance.GetModeString() == "LocalPawn" && PLTabMenu.Instance != null && !PLTabMenu.Instance.TabMenuActive && PLTabMenu.Instance.DialogueMenu != null && PLTabMenu.Instance.DialogueMenu.CurrentActorInstance == null && PLTabMenu.Instance.TargetContainer == null && !PLTabMenu.Instance.IsDisplayingOrderMenu()) && !PLStarmap.Instance.IsActive;
		if (MySetupPawn.MyPlayer.IsBot)
		{
			flag2 = false;
			PLBotController pLBotController = MySetupPawn.MyController as PLBotController;
			if (pLBotController != null)
			{
				// A bot fires only on the master client, while alive and not weapon-stunned, when
				// its AI requests this item's utility or alt utility type and allows active item
				// use.
				flag2 = !MySetupPawn.IsDead && (pLBotController.AI_ItemUtilityRequest == MyUtilityType || pLBotController.AI_ItemUtilityRequest == MyAltUtilityType) && pLBotController.AI_ShouldUseActiveItem && PhotonNetwork.isMasterClient && !MySetupPawn.IsWeaponStunned();
				if (UsesHeat && Heat > 1f)
				{
					flag2 = false;
				}
			}
		}
		// For example, with FireDelay 1 and the last shot at t=3.4, the next shot is allowed only
		// after t=4.4.
		if (flag2 && AmmoCurrent > 0 && Time.time - LastFireTime > FireDelay && GrenadeInstances.Count < MaxGrenadeCount)
		{
			LastFireTime = Time.time;
			// Other clients replay the shot effects through this server RPC, keyed by player ID
			// and item NetID, while the local client calls FireShot directly.
			PLServer.Instance.photonView.RPC("GrenadeLauncher_FireShot", PhotonTargets.Others, MySetupPawn.GetPlayer().GetPlayerID(), NetID);
			FireShot();
			Vector3 position = MyGunInstance.ProjSpawn.transform.position;
			Vector3 forward = MyGunInstance.ProjSpawn.transform.forward;
			// The first data value is 11 when the pawn is on a ship, or has a current TLI with a
			// BSO, and 10 otherwise. The remaining values carry the sub hub, this item's NetID and
			// the owner's player ID.
			object[] data = ((!(MySetupPawn.CurrentShip == null) || (!(MySetupPawn.MyCurrentTLI == null) && !(MySetupPawn.MyCurrentTLI.MyBSO == null))) ? new object[4]
			{
				11,
				MySetupPawn.GetSubHub(),
				NetID,
				MySetupPawn.MyPlayer.GetPlayerID()
			} : new object[4]
			{
				10,
				MySetupPawn.GetSubHub(),
				NetID,
				MySetupPawn.MyPlayer.GetPlayerID()
			});
			GameObject obj = PhotonNetwork.Instantiate(GrenadePrefabName, position, Quaternion.LookRotation(forward), 0, data);
			// Launches the grenade with an impulse of 25 along the spawn point's forward
			// direction.
			obj.GetComponent<Rigidbody>().AddForce(forward * 25f, ForceMode.Impulse);
			GrenadeInstances.Add(obj.GetComponent<PLGrenadeInstance>());
		}
	}

	public virtual void FireShot()
	{
		// Plays the local effects of one shot: muzzle flash, firing animation and sound. It then
		// spends one round and calls OnFire_ChanceForAmmo after the decrement.
		MyGunInstance.MuzzleFlash.Emit(20);
		MySetupPawn.MyAnim.SetTrigger("FireSmallShot");
		PLMusic.PostEvent(GrenadeLauncherShootEvent, MySetupPawn.gameObject);
		AmmoCurrent--;
		OnFire_ChanceForAmmo();
	}
}
