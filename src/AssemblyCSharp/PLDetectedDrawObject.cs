/*
 * Groups the UI widgets, distance formatter and flags kept for one sensor object's drawn marker.
 */
using UnityEngine;

public class PLDetectedDrawObject
{
	public UIWidget RootPanel;

	public UILabel NameLabel;

	public UILabel DistLabel;

	public UISprite BGSprite;

	public PLSensorObject SensorObject;

	public bool ShouldDestroy;

	/// <summary>
	/// Distance shows with one decimal, so 12.345 renders as "12.3 km".
	/// </summary>
	public PLCachedFormatString<float> cDistLabel = new PLCachedFormatString<float>("{0:F1} km");

	public bool Name_Initialized;
}
