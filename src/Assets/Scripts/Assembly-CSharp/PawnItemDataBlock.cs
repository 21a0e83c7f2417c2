public class PawnItemDataBlock
{
}
