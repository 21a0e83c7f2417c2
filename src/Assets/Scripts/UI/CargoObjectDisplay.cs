/*
 * Plain data holder pairing a displayed ship component with its objects, renderers, index and
 * hidden flag.
 */
using UnityEngine;

public class CargoObjectDisplay
{
	public GameObject RootObj;

	public Renderer RootObjRenderer;

	public GameObject DisplayObj;

	public Renderer[] DisplayObjRenderers;

	public PLShipComponent DisplayedItem;

	public int Index;

	public bool Hidden;
}
