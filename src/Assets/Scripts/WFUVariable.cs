/// <summary>
/// Names values 0 to 3 as X to W; MAX, 4, is their count.
/// </summary>
public enum WFUVariable
{
    X = 0,
    Y = 1,
    Z = 2,
    W = 3,
    MAX = 4,
}
