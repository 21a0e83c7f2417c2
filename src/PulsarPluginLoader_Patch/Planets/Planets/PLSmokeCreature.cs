/*
 * Moves a damaging smoke cloud, made of three particle systems, across the navigation graph. Once
 * the cloud's graph area is known, the master client picks random nearby points in that area,
 * requests a Seeker path and walks TargetPos along its waypoints. TargetPos and the main cloud
 * position reach other clients through the serialize stream. Every client eases the main cloud
 * toward TargetPos, lets two trailing points follow in a chain, and damages the pawns it owns that
 * come near any of the three points.
 */
using Pathfinding;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLSmokeCreature : PLMonoBehaviour
{
	protected override void Start()
	{
		base.Start();
		this.seeker = base.GetComponent<Seeker>();
		this.TargetPos = this.MainPS.transform.position;
	}

	protected override void Update()
	{
		base.Update();
		this.lifetime += Time.deltaTime;
		if (PhotonNetwork.isMasterClient)
		{
			this.UpdateOnHost();
			// The area lookup waits until the cloud has existed for 4 s. Until it succeeds,
			// UpdateOnHost does nothing.
			if (this.lifetime > 4f)
			{
				this.UpdateGraphAndAreaIndex(false);
			}
		}
		if (this.MyCurrentTLI == null && PLNetworkManager.Instance.CurrentGame != null)
		{
			this.MyCurrentTLI = PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationLocationInstance>();
		}
		// Each trail point eases toward the one ahead by 0.25 times deltaTime per frame, so
		// ExtraPS1 lags the target and ExtraPS2 lags ExtraPS1. The main cloud moves at twice that
		// rate.
		this.TargetPos1 = Vector3.Lerp(this.TargetPos1, this.TargetPos, Mathf.Clamp01(Time.deltaTime * 0.25f));
		this.TargetPos2 = Vector3.Lerp(this.TargetPos2, this.TargetPos1, Mathf.Clamp01(Time.deltaTime * 0.25f));
		this.MainPS.transform.position = Vector3.Lerp(this.MainPS.transform.position, this.TargetPos, Mathf.Clamp01(Time.deltaTime * 0.5f));
		this.AmbientSFXObj.transform.position = this.MainPS.transform.position;
		this.ExtraPS1.transform.position = this.TargetPos1;
		this.ExtraPS2.transform.position = this.TargetPos2;
		// Damage lands at most every 0.75 s, on each owned pawn within about 2.24 units (squared
		// 5) of any of the three points. All pawns in range on that frame are hit. At ChaosLevel 2
		// a hit deals 65 + 6 = 71, with no attacker ID.
		if (Time.time - this.lastDamageDealtTime > 0.75f)
		{
			using (List<PLPawnBase>.Enumerator enumerator = PLGameStatic.Instance.AllPawnBases.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PLPawnBase plpawnBase = enumerator.Current;
					if (plpawnBase != null && plpawnBase.photonView != null && plpawnBase.photonView.isMine && Mathf.Min(Mathf.Min(Vector3.SqrMagnitude(plpawnBase.transform.position - this.MainPS.transform.position), Vector3.SqrMagnitude(plpawnBase.transform.position - this.TargetPos1)), Vector3.SqrMagnitude(plpawnBase.transform.position - this.TargetPos2)) < 5f)
					{
						plpawnBase.TakeDamage(65f + (float)PLServer.Instance.ChaosLevel * 3f, true, -1);
						this.lastDamageDealtTime = Time.time;
					}
				}
			}
		}
	}

	public void UpdateGraphAndAreaIndex(bool forceUpdateNow = false)
	{
		// Succeeds at most once: it records the area of the nearest node under the constraint from
		// PLBot.GetContraintForPGE. If no node is found, a later call tries again.
		if (!this.AreaIndex_Setup && this.MyCurrentTLI != null)
		{
			PLPathfinderGraphEntity pgeforTLIAndTransform = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(this.MyCurrentTLI, base.transform);
			if (pgeforTLIAndTransform != null && pgeforTLIAndTransform.Graph != null)
			{
				this.GraphIndex = pgeforTLIAndTransform.GetGraphIndex();

				var navGraph = (NavGraph)pgeforTLIAndTransform.Graph;
				var val = navGraph.GetNearest(base.transform.position, PLBot.GetContraintForPGE(ref this.constraint, pgeforTLIAndTransform));

				if (val.node != null)
				{
					this.AreaIndex = val.node.Area;
					this.AreaIndex_Setup = true;
				}
			}
		}
	}

	private void UpdateOnHost()
	{
		if (!this.AreaIndex_Setup)
		{
			return;
		}
		if (this.MyPGE == null)
		{
			this.MyPGE = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(this.MyCurrentTLI, base.transform);
		}
		if (this.MyPGE != null)
		{
			// Coming within 3 units (squared 9) of the patrol point drops the path so that a new
			// point is chosen.
			if (this.currentPath != null && Vector3.SqrMagnitude(this.PositionToPatrolTo - this.MainPS.transform.position) < 9f)
			{
				this.currentPath = null;
			}
			// A new point is picked when there is no path, or on a 0.1 percent chance per frame: a
			// random spot up to 150 units away, snapped to a node in the cloud's own area. The
			// path is cleared only when both nodes resolve in the same area.
			if (UnityEngine.Random.value < 0.001f || this.currentPath == null)
			{
				this.constraint.area = (int)this.AreaIndex;
				this.constraint.constrainArea = true;
				var val = this.MyPGE.Graph.GetNearest(this.MainPS.transform.position + UnityEngine.Random.onUnitSphere * 150f, this.constraint);
				var tg = this.MyPGE.Graph.GetNearest(this.MainPS.transform.position, this.constraint);

				this.PositionToPatrolTo = val.clampedPosition;
				this.PositionToPatrolFrom = tg.clampedPosition;

				if (val.node != null && tg.node != null && val.node.Area == tg.node.Area)
				{
					this.TargetNode = val.node;
					this.currentPath = null;
				}
			}
			// Only one path request runs at a time; OnPathComplete clears the flag.
			if (this.currentPath == null && !this.pathRequestInProgress)
			{
				this.pathRequestInProgress = true;
				this.seeker.StartPath(this.MainPS.transform.position, this.PositionToPatrolTo, new OnPathDelegate(this.OnPathComplete));
			}
			// Each waypoint is lifted 0.5 units, and the index advances once the target is within
			// about 1.73 units (squared 3). With no path or no waypoints left, the cloud holds its
			// current position.
			if (this.currentPath != null && this.currentPath.vectorPath.Count > this.currentPathIndex)
			{
				this.TargetPos = this.currentPath.vectorPath[this.currentPathIndex] + Vector3.up * 0.5f;
				if (Vector3.SqrMagnitude(this.TargetPos - this.MainPS.transform.position) < 3f)
				{
					this.currentPathIndex++;
					return;
				}
			}
			else
			{
				this.currentPath = null;
				this.TargetPos = this.MainPS.transform.position;
			}
		}
	}

	public void OnPathComplete(Path p)
	{
		// A failed path leaves currentPath null, so UpdateOnHost picks a point and requests again.
		// The flag is cleared either way.
		if (!p.error)
		{
			this.currentPath = p;
			this.currentPathIndex = 0;
		}
		this.pathRequestInProgress = false;
	}

	protected void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// The writer sends the target and then the main cloud position, and readers take them in
		// the same order. Readers snap the main cloud there before Update eases it on.
		if (stream.isWriting)
		{
			stream.SendNext(this.TargetPos);
			stream.SendNext(this.MainPS.transform.position);
			return;
		}
		this.TargetPos = (Vector3)stream.ReceiveNext();
		this.MainPS.transform.position = (Vector3)stream.ReceiveNext();
	}

	public ParticleSystem MainPS;

	public ParticleSystem ExtraPS1;

	public ParticleSystem ExtraPS2;

	public PLAmbientSFXControl AmbientSFX;

	public GameObject AmbientSFXObj;

	public PLTeleportationLocationInstance MyCurrentTLI;

	private GraphNode TargetNode;

	private Vector3 TargetPos;

	private Vector3 TargetPos1;

	private Vector3 TargetPos2;

	private bool AreaIndex_Setup;

	private uint AreaIndex;

	private int GraphIndex;

	private NNConstraint constraint = new NNConstraint();

	private Vector3 PositionToPatrolTo;

	private Vector3 PositionToPatrolFrom;

	private Seeker seeker;

	private Path currentPath;

	public int currentPathIndex;

	private bool pathRequestInProgress;

	private PLPathfinderGraphEntity MyPGE;

	private float lifetime;

	private float lastDamageDealtTime;
}
