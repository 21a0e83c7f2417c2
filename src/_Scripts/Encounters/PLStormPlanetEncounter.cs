/// <summary>
/// Storm-planet encounter at level 47 that starts with its distress signal active and a storm
/// ambience sound.
/// </summary>
public class PLStormPlanetEncounter : PLPersistantPlanetEncounterInstance
{
    public PLStormPlanetEncounter(PLEncounter inEncounter, int inScenarioID)
        : base(inEncounter, inScenarioID)
    {
        LevelID = 47;
        DistressSignalActive = true;
        m_PlanetAmbienceSFXEvent = "sx_planet_storm_ambience_generic";
    }
}
