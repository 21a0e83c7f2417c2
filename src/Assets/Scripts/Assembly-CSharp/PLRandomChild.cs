/*
 * Serializable record pairing a child GameObject with a chance value and an equal-chance flag, as
 * listed by PLRandomChildItem.
 */
using System;
using UnityEngine;

[Serializable]
public class PLRandomChild
{
	public PLRandomChild(GameObject inGameObject, float inChance, bool isEqualChance)
	{
		this.m_GameObject = inGameObject;
		this.m_Chance = inChance;
		this.m_EqualChance = isEqualChance;
	}

	public GameObject m_GameObject;

	public float m_Chance;

	public bool m_EqualChance;
}
