public struct FactionDataBlock
{
}
