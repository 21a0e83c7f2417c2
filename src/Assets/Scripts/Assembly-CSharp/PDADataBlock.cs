public class PDADataBlock
{
}
