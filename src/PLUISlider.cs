/*
 * Subclasses Unity's Slider without adding any members.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PLUISlider : Slider
{
}
