/*
 * Serializable property entry that holds a name, a type tag, and float, int and color values.
 */
using System;
using UnityEngine;

[Serializable]
public class PLProceduralPawnProperty
{
	public string Property;

	public EPPPType Type;

	public float PropertyFloat;

	public int PropertyInt;

	public Color PropertyColor;
}
