public struct SectorDataBlock
{
}
