/*
 * Base for anything that can be targeted in space, with defaults meant to be overridden. Position
 * comes from the transform, and predicted and sensor positions fall back to the current position.
 * Health ratios read as full, and damage does nothing.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class PLSpaceTarget : PLMonoBehaviour
{
	public virtual Vector3 GetSpaceLoc()
	{
		return base.transform.position;
	}

	public virtual bool IsVisibleToPlayersInUI()
	{
		return this.m_VisibleToPlayersInUI;
	}

	public virtual Vector3 GetEstimatedSpaceLocInXSeconds(float seconds)
	{
		return this.GetSpaceLoc();
	}

	public virtual Vector3 ClosestPointOnBounds(Vector3 point)
	{
		return point;
	}

	public virtual void TakeDamage(float damage)
	{
	}

	/// <summary>
	/// The location data is dropped by default, so a subclass that overrides only TakeDamage still
	/// receives located hits.
	/// </summary>
	public virtual void TakeDamage_Location(float damage, Vector3 hitPoint, Vector3 hitNormal)
	{
		this.TakeDamage(damage);
	}

	public virtual Vector3 GetCurrentSensorPosition()
	{
		return this.GetSpaceLoc();
	}

	public virtual PLShipInfoBase GetRelativeShipForAI()
	{
		return null;
	}

	public virtual string GetNameForUI()
	{
		return "";
	}

	public int SpaceTargetID
	{
		get
		{
			return (int)this.m_SpaceTargetID;
		}
		set
		{
			this.m_SpaceTargetID = value;
		}
	}

	public virtual float GetHPAlphaCurrent()
	{
		return 1f;
	}

	public virtual float GetSlowHPAlphaCurrent()
	{
		return 1f;
	}

	public virtual Collider GetRelevantCollider()
	{
		return null;
	}

	public virtual bool SpaceTarget_ShowOnRightSide()
	{
		return true;
	}

	public virtual bool SpaceTarget_HighlightNow()
	{
		return false;
	}

	public virtual float LastTookDamageTime()
	{
		return 0f;
	}


	/// <summary>
	/// -1 marks a target with no assigned ID. The value is stored as an obscured int and cast back
	/// to int when read.
	/// </summary>
	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_SpaceTargetID = -1;


	protected bool m_VisibleToPlayersInUI = true;
}
