/*
 * A data holder for one teleportation target row: its widgets, a link back to its location draw
 * object, the target and sensor object it shows, and display flags.
 */
using UnityEngine;

public class PLTeleporterTargetDrawObject
{
	public UIWidget RootPanel;

	public UILabel NameLabel;

	public UILabel DistLabel;

	public UISprite BGSprite;

	public UISprite SelectButton;

	public UILabel SelectButtonLabel;

	public PLTeleporterLocationDrawObject LocationDrawObject;

	public PLTeleportationTargetInstance MyTTI;

	public PLSensorObject SensorObject;

	public bool TargetNameLabel_Init;

	public bool DisplayedSelectedBtn_Init;

	public bool DisplayedSelectedBtn_Blocked;

	public bool DistLabel_Blank;
}
