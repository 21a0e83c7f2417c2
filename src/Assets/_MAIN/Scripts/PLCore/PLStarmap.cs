/*
 * Holds the UI label, image and sector info for one starmap point, plus its smoothed twinkle
 * alpha.
 */
using Behave.Runtime;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class DisplayStarmapPoint
{
    public Text Label;

    public PLSectorInfo MySectorInfo;

    public Image Texture;

    public float TwinkleSmoothCurrentAlpha;
}
