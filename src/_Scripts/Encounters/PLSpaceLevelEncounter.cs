/// <summary>
/// Encounter whose level ID is supplied by the caller. The base asteroid field is created only when
/// the asteroids flag is true, which is the default.
/// </summary>
public class PLSpaceLevelEncounter : PLPersistantEncounterInstance
{
    private bool m_Asteroids;

    public PLSpaceLevelEncounter(PLEncounter inEncounter, int inScenarioID, int inLevelID, bool asteroids = true)
        : base(inEncounter, inScenarioID)
    {
        LevelID = inLevelID;
        m_Asteroids = asteroids;
    }

    protected override void CreateAsteroids(int inHubID)
    {
        if (m_Asteroids)
        {
            base.CreateAsteroids(inHubID);
        }
    }
}
