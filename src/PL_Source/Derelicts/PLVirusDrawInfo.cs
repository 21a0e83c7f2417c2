/*
 * Plain data holder grouping the widgets, labels, expansion and height values, mouse rectangle and
 * frame counter kept for one PLVirus entry, with no behaviour of its own.
 */
using UnityEngine;

public class PLVirusDrawInfo
{
	public UIWidget VirusRoot;

	public PLVirus MyVirus;

	public UILabel MyNameLabel;

	public UILabel MyDescLabel;

	public UILabel MyTargetShipsLabelLeft;

	public UILabel MyTargetShipsLabelRight;

	public bool IsExpanded;

	public float ExpansionPercent;

	public float LerpedHeight;

	public float TargetHeight;

	public UITexture ExpandedTriangle;

	public UITexture Decrypt;

	public PLShipInfoBase MyShip;

	public int HostileColorID;

	public Rect MouseRect;

	public int LastProcessedFrame;

	/// <summary>
	/// Starts at -1, while the other int fields start at the default 0.
	/// </summary>
	public int DescCached_LastTagID = -1;
}
