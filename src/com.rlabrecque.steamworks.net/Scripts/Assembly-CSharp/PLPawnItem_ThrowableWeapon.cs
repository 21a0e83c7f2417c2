/*
 * Base for throwable weapons. OnActive calls the overridable UpdateActivePreview, which does
 * nothing here, and the class holds throw and preview settings for subclasses.
 */
using System.Runtime;
using UnityEngine;

public class PLPawnItem_ThrowableWeapon : PLPawnItem
{
	public PLPawnItem_ThrowableWeapon(EPawnItemType inType) : base(inType)
	{
	}

	public override void OnActive()
	{
		base.OnActive();
		this.UpdateActivePreview();
	}

	public virtual void UpdateActivePreview()
	{
	}

	protected Vector3 Throw_StartAngles;

	protected Vector3 Throw_StartOffset;

	protected float Throw_Gravity = 1f;

	protected float Throw_Force = 1f;

	protected float Preview_DistBetweenPoints = 0.5f;
}
