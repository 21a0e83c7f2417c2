/*
 * A data holder that pairs one teleportation location instance with its UI widgets, its child
 * target draw objects and display flags; it has no methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLTeleporterLocationDrawObject
{
	public List<PLTeleporterTargetDrawObject> AllChildTargets = new List<PLTeleporterTargetDrawObject>();

	public UIWidget RootPanel;

	public UILabel NameLabel;

	public UILabel TypeLabel;

	public UISprite BGSprite;

	public PLTeleportationLocationInstance MyTLI;

	public float TotalDistOfAllTTIs_ForSorting;

	public bool TypeLabel_Init;

	public bool TypeLabel_Blank;
}
