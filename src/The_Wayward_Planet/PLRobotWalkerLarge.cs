/*
 * A stronger walker with the same behaviour: triple health and beam damage, armor 60 and a stun
 * recovery speed of 2.
 */
using UnityEngine;

public class PLRobotWalkerLarge : PLRobotWalker
{
	protected override void Start()
	{
		base.Start();
		this.MaxHealth = 1200;
		this.Health = this.MaxHealth;
		this.m_Armor = 60;
		this.DestroyWhenDead_Seconds = 50f;
		this.StunnedRecoverySpeed = 2f;
		this.BeamBaseDamage = 180f;
		this.DisplayTextHeight = 5f;
	}

	public override string GetName()
	{
		return "Elite Paladin";
	}
}
