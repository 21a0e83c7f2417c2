/// <summary>
/// Space-cave encounter variant that sets its level ID to 37 and does nothing in Setup.
/// </summary>
public class PLSpaceCave2Encounter : PLSpaceCaveEncounter
{
    public PLSpaceCave2Encounter(PLEncounter inEncounter, int inScenarioID)
        : base(inEncounter, inScenarioID)
    {
        LevelID = 37;
    }

    public override void Setup(int inHubID)
    {
    }
}
