/*
 * Binding data: PLInputAxis adds axis tuning such as deadzone, gravity and joystick ID to a key
 * binding, plus a list of PLAxisKey key and type pairs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;

public class PLAxisKey
{
	public PLAxisKey(string inKey, string inType)
	{
		this.Key = inKey;
		this.Type = inType;
	}

	public string Key;

	public string Type;
}

public class PLInputAxis : PLInputKey
{
	public float Sensitivity;

	public float Gravity;

	public float Deadzone;

	public float Multiplier;

	public bool ClampResult;

	public bool Invert;

	public int JoystickID;

	public float Offset;

	public List<PLAxisKey> AxisKeys;

	public string SubAxisName;
}
