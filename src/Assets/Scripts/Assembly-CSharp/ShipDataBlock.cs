public struct ShipDataBlock
{
}
