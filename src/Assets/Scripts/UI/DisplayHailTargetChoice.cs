/*
 * Plain data holder for one hail choice row: its labels, background, buttons and an initialization
 * flag.
 */
using UnityEngine.UI;

public class DisplayHailTargetChoice
{
	public Text LeftLabel;

	public Text RightLabel;

	public PLHailChoice HailChoice;

	public Image BG;

	public Button Button;

	public bool Labels_Initialized;

	public Button InvestigateBtn;

	public Image InvestigateBtnBG;
}
