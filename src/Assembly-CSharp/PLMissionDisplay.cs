/*
 * Shows one mission as a collapsible panel. Each frame, Update creates a row for every objective
 * that has none yet, then rebuilds the name, description, reward and effect text. It also eases
 * ExpansionPercent toward open or closed, and that value drives the panel heights and the fade of
 * the lower text. The close button only flags the mission as abandoned, and Update then hides the
 * button. Objective rows are made from a prefab, placed under the grid and remembered in a list,
 * so each objective gets one row.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLMissionDisplay : MonoBehaviour
{
	/// <summary>
	/// Rows created so far, matched by reference in IsDisplayingMission so that no objective is
	/// spawned twice; entries are only ever added.
	/// </summary>
	private List<PLMissionObjectiveDisplay> DisplayedObjectives = new List<PLMissionObjectiveDisplay>();

	public PLMissionBase MyDisplayedMission;

	public UILabel Name;

	public UIGrid ObjectiveGrid;

	public UISprite RootSprite;

	public UISprite ExpansionBG;

	public UILabel Desc;

	public UILabel RewardsTitle;

	public UILabel Rewards;

	public UILabel EffectsTitle;

	public UILabel EffectsLeft;

	public UILabel EffectsRight;

	public UISprite CloseBtn;

	public GameObject ObjectivePrefab;

	private bool IsMouseOverMissionName;

	private bool IsMouseOverExpansion;

	public bool IsExpanded;

	/// <summary>
	/// 0 is collapsed and 1 is fully expanded; it is only eased each frame toward the IsExpanded
	/// target, never set directly.
	/// </summary>
	private float ExpansionPercent;

	private void Start()
	{
		// Starts the close button at its resting alpha of 0.8.
		OnCloseBtnHoverOut();
	}

	public void OnCloseBtnHoverOver()
	{
		CloseBtn.alpha = 1f;
	}

	public void OnCloseBtnHoverOut()
	{
		CloseBtn.alpha = 0.8f;
	}

	/// <summary>
	/// Only flags the mission; Update then makes the button invisible and disables it.
	/// </summary>
	public void OnCloseBtnClick()
	{
		if (MyDisplayedMission != null)
		{
			MyDisplayedMission.Abandoned = true;
		}
	}

	private void Update()
	{
		// Every later step dereferences the mission, so nothing is updated without one.
		if (!(MyDisplayedMission != null))
		{
			return;
		}
		UpdateObjectives();
		if (MyDisplayedMission.Abandoned)
		{
			CloseBtn.alpha = 0f;
			CloseBtn.enabled = false;
		}
		else
		{
			CloseBtn.enabled = true;
		}
		if (IsMouseOverExpansion || IsExpanded)
		{
			// Lerp by deltaTime*12 is an exponential ease: at 60 fps each frame closes 20% of the
			// remaining gap to the target alpha.
			RootSprite.alpha = Mathf.Lerp(RootSprite.alpha, 1f, Time.deltaTime * 12f);
		}
		else
		{
			RootSprite.alpha = Mathf.Lerp(RootSprite.alpha, 0.6f, Time.deltaTime * 12f);
		}
		SetupLowerInfo();
		// Uses the previous frame's ExpansionPercent, which is updated further down; at 0.5 the
		// background is 60 units tall.
		ExpansionBG.height = Mathf.RoundToInt(Mathf.Lerp(0f, 120f, ExpansionPercent));
		// Expanded content height is the larger of an objective-based and a description-based
		// size: 3 objectives give 160+60=220, a 100-high description gives 140, so 220 wins and
		// the root grows from 40 to 260.
		float num = Mathf.Max(160f + (float)MyDisplayedMission.MyMissionData.Objectives.Count * 20f, Desc.height + 40f);
		RootSprite.height = Mathf.RoundToInt(Mathf.Lerp(40f, num + 40f, ExpansionPercent));
		if (IsExpanded)
		{
			ExpansionPercent = Mathf.Lerp(ExpansionPercent, 1f, Time.deltaTime * 9f);
		}
		else
		{
			ExpansionPercent = Mathf.Lerp(ExpansionPercent, 0f, Time.deltaTime * 9f);
		}
		// The fourth power keeps the lower text nearly invisible until the panel is mostly open:
		// 0.5 gives 0.0625 and 0.9 gives about 0.66.
		float num2 = ExpansionPercent * ExpansionPercent * ExpansionPercent * ExpansionPercent;
		ExpansionBG.alpha = num2;
		RewardsTitle.alpha = num2;
		Rewards.alpha = num2;
		EffectsLeft.alpha = num2;
		EffectsRight.alpha = num2;
		EffectsTitle.alpha = num2;
		Desc.alpha = num2;
	}

	/// <summary>
	/// Rebuilt from scratch every frame, so the labels are cleared first. EffectsLeft and
	/// EffectsRight are parallel columns, and each effect appends one line to both so the rows stay
	/// aligned.
	/// </summary>
	private void SetupLowerInfo()
	{
		Name.text = MyDisplayedMission.MyMissionData.Name;
		Desc.text = MyDisplayedMission.MyMissionData.Desc;
		EffectsLeft.text = "";
		EffectsRight.text = "";
		Rewards.text = "";
		// "N0" adds group separators in the current culture, for example 12500 becomes "12,500".
		if (MyDisplayedMission.MyMissionData.Reward_Credits > 0)
		{
			UILabel rewards = Rewards;
			rewards.text = rewards.text + "+" + MyDisplayedMission.MyMissionData.Reward_Credits.ToString("N0") + " Cr\n";
		}
		if (MyDisplayedMission.MyMissionData.Reward_XP > 0)
		{
			UILabel rewards = Rewards;
			rewards.text = rewards.text + "+" + MyDisplayedMission.MyMissionData.Reward_XP.ToString("N0") + " XP\n";
		}
		if (MyDisplayedMission.MyMissionData.ChaosModifier != 0)
		{
			string effectsLeftForInt = GetEffectsLeftForInt(MyDisplayedMission.MyMissionData.ChaosModifier);
			if (effectsLeftForInt != "")
			{
				UILabel effectsLeft = EffectsLeft;
				effectsLeft.text = effectsLeft.text + effectsLeftForInt + "\n";
				EffectsRight.text += "Chaos\n";
			}
		}
		// The array index picks the faction caption; indexes above 4 get an empty caption but
		// still add a line.
		for (int i = 0; i < MyDisplayedMission.MyMissionData.FactionRepModifier.Length; i++)
		{
			string effectsLeftForInt2 = GetEffectsLeftForInt(MyDisplayedMission.MyMissionData.FactionRepModifier[i]);
			if (effectsLeftForInt2 != "")
			{
				UILabel effectsLeft = EffectsLeft;
				effectsLeft.text = effectsLeft.text + effectsLeftForInt2 + "\n";
				UILabel effectsRight = EffectsRight;
				effectsRight.text = effectsRight.text + GetEffectsRepRightForIndex(i) + "\n";
			}
		}
	}

	private string GetEffectsRepRightForIndex(int inNum)
	{
		return inNum switch
		{
			0 => "CU Rep", 
			1 => "AOG Rep", 
			2 => "FB Rep", 
			3 => "WD Rep", 
			4 => "PT Rep", 
			_ => "", 
		};
	}

	/// <summary>
	/// Magnitudes below 4 become repeated signs and larger ones a sign plus the number: 2 gives
	/// "++", -3 gives "---", 7 gives "+7", -5 gives "-5", and 0 gives "".
	/// </summary>
	private string GetEffectsLeftForInt(int inNum)
	{
		string text = "";
		int num = Mathf.Abs(inNum);
		if (num < 4)
		{
			for (int i = 0; i < num; i++)
			{
				text += "+";
			}
		}
		else
		{
			text = "+" + num;
		}
		if (inNum > 0)
		{
			return text;
		}
		if (inNum < 0)
		{
			return text.Replace("+", "-");
		}
		return "";
	}

	/// <summary>
	/// Compares by reference and skips destroyed or null rows.
	/// </summary>
	private bool IsDisplayingMission(PLMissionObjective inMission)
	{
		foreach (PLMissionObjectiveDisplay displayedObjective in DisplayedObjectives)
		{
			if (displayedObjective != null && displayedObjective.MyDisplayedObjective == inMission)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs every frame and only adds rows, so an objective that leaves the mission keeps its row.
	/// </summary>
	private void UpdateObjectives()
	{
		foreach (PLMissionObjective objective in MyDisplayedMission.Objectives)
		{
			if (objective != null && !IsDisplayingMission(objective))
			{
				GameObject gameObject = Object.Instantiate(ObjectivePrefab);
				PLMissionObjectiveDisplay component = gameObject.GetComponent<PLMissionObjectiveDisplay>();
				if (component != null)
				{
					component.MyDisplayedObjective = objective;
					component.MyMissionDisplay = this;
					// Reparenting keeps the world transform, so local position and scale are reset
					// before the grid lays the row out.
					gameObject.transform.parent = ObjectiveGrid.gameObject.transform;
					gameObject.transform.localPosition = Vector3.zero;
					gameObject.transform.localScale = Vector3.one;
					DisplayedObjectives.Add(component);
					ObjectiveGrid.AddChild(gameObject.transform);
				}
			}
		}
	}
}
