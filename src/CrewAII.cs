/*
 * Holds data for timed UI messages: each crew warning's text, color, type and display timing, and
 * each notification's UI objects with its last activation time.
 */
using System.Security.Policy;
using UnityEngine;
using UnityEngine.UI;

public class CrewWarningTimingInfo
{
    public string Text;
    public float TimeStartDisplay;
    public Color Color;
    public EWarningType WarningType;
    public int Meta;
    public float MsgTimeFactor = 1f;

    public CrewWarningTimingInfo(string inText, Color inColor, EWarningType inType = EWarningType.E_NORMAL, int inMeta = -1)
    {
        Text = inText;
        // float.MinValue puts the start time before any Time.time value.
        TimeStartDisplay = float.MinValue;
        Color = inColor;
        WarningType = inType;
        Meta = inMeta;

        // Fragment warnings scale message time by 0.75, and every other type keeps 1.
        if (WarningType == EWarningType.E_FRAGMENT)
        {
            MsgTimeFactor = 0.75f;
        }
        else
        {
            MsgTimeFactor = 1f;
        }
    }
}
public class NotificationDisplay
{
    public void Activate()
    {
        // Stores the Time.time of the current frame.
        LastActivationTime = Time.time;
    }

    public float LastActivationTime;
    public NotificationInfo Info;
    public GameObject Root;
    public RectTransform RectTransform;
    public Text Label;

    public NotificationDisplay(NotificationInfo inInfo)
    {
        Info = inInfo;
    }
}
