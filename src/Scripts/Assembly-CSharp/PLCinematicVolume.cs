/*
 * Plays a timeline cinematic once when the master client finds a non-bot Team0 player pawn inside
 * this object's PLAABB box. The master broadcasts the OnTriggered RPC, and it also streams the
 * Triggered flag through OnPhotonSerializeView, so other clients get the flag either way. On each
 * client, Update then runs HandleOnTriggered a single time, guarded by a local latch. When a
 * camera transform is set, that call goes through the loader. HandleOnTriggered plays the
 * director, hands the camera over, posts the optional sound event and binds matching pawns and
 * creatures to the director, interior and teleportation location.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

public partial class PLCinematicVolume : PLMonoBehaviour
{
	public bool GetIsTriggered()
	{
		return this.Triggered;
	}

	protected override void Start()
	{
		base.Start();
		this.Director = base.GetComponent<PlayableDirector>();
		this.AABB = base.GetComponent<PLAABB>();
	}

	protected override void Update()
	{
		base.Update();
		// Only the master client tests the box, and it stops testing once Triggered is set; a
		// missing PLAABB means the box never fires.
		if (PhotonNetwork.isMasterClient && !this.Triggered && this.AABB != null)
		{
			foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
			{
				if (plpawn != null && plpawn.MyPlayer != null && !plpawn.MyPlayer.IsBot && plpawn.MyPlayer.TeamID == EPlayerTeam.Team0 && this.AABB.Contains(plpawn.transform.position, 1f))
				{
					// The break sends at most one RPC per frame, however many pawns stand in the
					// box.
					base.photonView.RPC("OnTriggered", PhotonTargets.All, new object[0]);
					break;
				}
			}
		}
		// internalHasTriggeredOccured is never synchronized, so each client latches on its own the
		// first frame it sees Triggered, whether the RPC or the serialized stream set it.
		if (!this.internalHasTriggeredOccured && this.Triggered)
		{
			this.internalHasTriggeredOccured = true;
			if (this.CameraTransform != null)
			{
				// With a camera transform set, the start is queued through PLLoader with data 0,
				// 0, and the return skips the direct call below.
				PLLoader.Instance.LoadThis(new PLLoadRequest(new CustomRequestExecuteFuntion(this.HandleOnTriggered), 0, 0));
				return;
			}
			this.HandleOnTriggered(0, 0);
		}
	}

	[PunRPC]
	private void OnTriggered()
	{
		this.Triggered = true;
	}

	/// <summary>
	/// The two ints exist only to match the CustomRequestExecuteFuntion delegate; both call sites
	/// pass 0 and the body never reads them.
	/// </summary>
	private void HandleOnTriggered(int data0, int data1)
	{
		this.Director.Play();
		if (this.CameraTransform != null)
		{
			PLCameraSystem.Instance.SetCurrentPlayingDirector(this.Director, this.CameraTransform, this.MyTLI, this.MyInterior, null);
		}
		if (!string.IsNullOrEmpty(this.WwiseEventName))
		{
			AkSoundEngine.PostEvent(this.WwiseEventName, base.gameObject);
		}
		if (this.PlayerPawnBindings != null)
		{
			// Each class binding takes the first living pawn whose player has that class ID and
			// then breaks. Two bindings with the same ClassID therefore bind the same pawn twice,
			// and the later binding's Transform wins.
			foreach (PLCinematicVolume.CinematicVolumePlayerPawnBinding cinematicVolumePlayerPawnBinding in this.PlayerPawnBindings)
			{
				if (cinematicVolumePlayerPawnBinding != null)
				{
					foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
					{
						if (plpawn != null && plpawn.MyPlayer != null && plpawn.MyPlayer.GetClassID() == cinematicVolumePlayerPawnBinding.ClassID && !plpawn.IsDead)
						{
							plpawn.CurrentControllingDirector = this.Director;
							plpawn.CurrentControllingDirector_Transform = cinematicVolumePlayerPawnBinding.Transform;
							plpawn.MyInterior = this.MyInterior;
							plpawn.MyCurrentTLI = this.MyTLI;
							if (!(plpawn.MyPlayer != null))
							{
								break;
							}
							if (this.MyTLI != null)
							{
								// The sub-hub ID comes from the teleportation location, and the
								// second argument is always 0.
								plpawn.MyPlayer.SetSubHubAndTTIID(this.MyTLI.SubHubID, 0);
							}
							plpawn.MyPlayer.CurrentInterior = this.MyInterior;
							break;
						}
					}
				}
			}
		}
		if (this.PawnBindings != null)
		{
			// Explicit pawn bindings skip the team and bot tests used for triggering; only missing
			// or dead pawns are passed over.
			foreach (PLCinematicVolume.CinematicVolumePawnBinding cinematicVolumePawnBinding in this.PawnBindings)
			{
				if (cinematicVolumePawnBinding != null && cinematicVolumePawnBinding.Pawn != null && !cinematicVolumePawnBinding.Pawn.IsDead)
				{
					cinematicVolumePawnBinding.Pawn.CurrentControllingDirector = this.Director;
					cinematicVolumePawnBinding.Pawn.CurrentControllingDirector_Transform = cinematicVolumePawnBinding.Transform;
					cinematicVolumePawnBinding.Pawn.MyInterior = this.MyInterior;
					if (cinematicVolumePawnBinding.Pawn.MyPlayer != null)
					{
						if (this.MyTLI != null)
						{
							cinematicVolumePawnBinding.Pawn.MyPlayer.SetSubHubAndTTIID(this.MyTLI.SubHubID, 0);
						}
						cinematicVolumePawnBinding.Pawn.MyPlayer.CurrentInterior = this.MyInterior;
					}
				}
			}
		}
		if (this.CreatureBindings != null)
		{
			// Creatures get only director, interior and location state, since they have no player
			// to update.
			foreach (PLCinematicVolume.CinematicVolumeCreatureBinding cinematicVolumeCreatureBinding in this.CreatureBindings)
			{
				if (cinematicVolumeCreatureBinding != null && cinematicVolumeCreatureBinding.Creature != null && !cinematicVolumeCreatureBinding.Creature.IsDead)
				{
					cinematicVolumeCreatureBinding.Creature.CurrentControllingDirector = this.Director;
					cinematicVolumeCreatureBinding.Creature.CurrentControllingDirector_Transform = cinematicVolumeCreatureBinding.Transform;
					cinematicVolumeCreatureBinding.Creature.MyInterior = this.MyInterior;
					cinematicVolumeCreatureBinding.Creature.MyCurrentTLI = this.MyTLI;
				}
			}
		}
	}

	/// <summary>
	/// Whichever side writes sends Triggered, and readers overwrite their flag with it, so a client
	/// can start the cinematic from the stream alone without the RPC.
	/// </summary>
	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(this.Triggered);
			return;
		}
		this.Triggered = (bool)stream.ReceiveNext();
	}

	/// <summary>
	/// When empty, no Wwise event is posted.
	/// </summary>
	public string WwiseEventName = "";

	/// <summary>
	/// When null, the cinematic starts right away and the camera system is not handed the director.
	/// </summary>
	public Transform CameraTransform;

	public PLTeleportationLocationInstance MyTLI;

	public PLInterior MyInterior;

	public PLCinematicVolume.CinematicVolumePlayerPawnBinding[] PlayerPawnBindings;

	public PLCinematicVolume.CinematicVolumeCreatureBinding[] CreatureBindings;

	public PLCinematicVolume.CinematicVolumePawnBinding[] PawnBindings;

	private PlayableDirector Director;

	private PLAABB AABB;

	private bool Triggered;

	private bool internalHasTriggeredOccured;

	[Serializable]
	public class CinematicVolumePlayerPawnBinding
	{
		/// <summary>
		/// Compared against each player's GetClassID() to choose the bound pawn.
		/// </summary>
		public int ClassID;

		public Transform Transform;
	}

	[Serializable]
	public class CinematicVolumeCreatureBinding
	{
		public PLCreature Creature;

		public Transform Transform;
	}

	[Serializable]
	public class CinematicVolumePawnBinding
	{
		public PLPawn Pawn;

		public Transform Transform;
	}
}
