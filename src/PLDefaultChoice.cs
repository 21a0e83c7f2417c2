/*
 * A choice with a fixed type that never registers itself.
 */
using UnityEngine;

public class PLDefaultChoice : PLChoice
{
	public PLDefaultChoice(string inType) : base(null)
	{
		MyType = inType;
	}
}
