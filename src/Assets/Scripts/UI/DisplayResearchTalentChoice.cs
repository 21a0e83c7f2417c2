/*
 * Plain data holder tying a talent to its label, button and background.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayResearchTalentChoice
{
	public Text LeftLabel;

	public ETalents Talent;

	public Image BG;

	public Button Button;

	public RectTransform BG_Rect;
}
