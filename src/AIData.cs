/// <summary>
/// Saved AI setup: a file version, defaulting to the current one, and four per-class slots.
/// </summary>
public class AIData
{
    public int Version = PLAIIO.CurrentAIFileVersion;
    public AIDataIndividual[] ClassData = new AIDataIndividual[4];
}
