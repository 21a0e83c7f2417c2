/// <summary>
/// Four view synchronization modes, numbered 0 to 3, with Off as zero.
/// </summary>
public enum ViewSynchronization
{
    Off = 0,
    ReliableDeltaCompressed = 1,
    Unreliable = 2,
    UnreliableOnChange = 3,
}
