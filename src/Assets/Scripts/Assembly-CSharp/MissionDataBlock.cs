public class MissionDataBlock
{
}
