/*
 * A name and value string pair that Unity can serialize.
 */
using UnityEngine;

[System.Serializable]
public class SpawnParameter
{
	public string Name;
	public string Value;
}
