/*
 * Component that keeps a serialized list of property overrides for a procedural pawn, and also
 * runs in edit mode.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class PLProceduralPawn : MonoBehaviour
{
	private void Update()
	{
	}

	public List<PLProceduralPawnProperty> PropertyOverrides = new List<PLProceduralPawnProperty>();
}
