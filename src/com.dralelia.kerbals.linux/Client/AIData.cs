public class AIData
{
    public int Version = 0;
    public AIDataIndividual[] ClassData = new AIDataIndividual[4];
}
