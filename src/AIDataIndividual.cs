/*
 * Holds one class's AI settings: a priority list, appearance records for four body types, and a
 * name, gender flag and race ID, with two lookups over the priorities.
 */
using System.Collections.Generic;

public class AIDataIndividual
{
    public bool Gender_IsMale;
    public int RaceID;
    public List<AIPriority> Priorities = new List<AIPriority>();
    public CustomPawnData CustomPawnAppearanceData_Male = new CustomPawnData();
    public CustomPawnData CustomPawnAppearanceData_Female = new CustomPawnData();
    public CustomPawnData CustomPawnAppearanceData_Sylvassi = new CustomPawnData();
    public CustomPawnData CustomPawnAppearanceData_Robot = new CustomPawnData();
    public string PlayerName = "";

    /// <summary>
    /// Returns the first top-level, non-null priority of type SINGLE, E_CLASS_MAIN, E_MAIN or
    /// E_TWEAK whose TypeData equals the enum's int value, or null; subpriorities are not searched.
    /// </summary>
    public AIPriority GetMainPriority(EAIPriorityListDisplayed inPriType)
    {
        for (int i = 0; i < Priorities.Count; i++)
        {
            if (Priorities[i] != null &&
                (Priorities[i].Type == AIPriorityType.SINGLE ||
                Priorities[i].Type == AIPriorityType.E_CLASS_MAIN ||
                Priorities[i].Type == AIPriorityType.E_MAIN ||
                Priorities[i].Type == AIPriorityType.E_TWEAK))
            {
                if ((int)Priorities[i].TypeData == (int)inPriType)
                {
                    return Priorities[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Checks each top-level priority, then its direct subpriorities only one level deep, returning
    /// the first ID match or null; every entry and subpriority must be non-null here.
    /// </summary>
    public AIPriority GetPriorityWithPriID(int inPriID)
    {
        for (int i = 0; i < Priorities.Count; i++)
        {
            if (Priorities[i].PriID == inPriID)
            {
                return Priorities[i];
            }
            for (int sub = 0; sub < Priorities[i].Subpriorities.Count; sub++)
            {
                AIPriority sp = Priorities[i].Subpriorities[sub];
                if (sp.PriID == inPriID)
                {
                    return sp;
                }
            }
        }

        return null;
    }
}
