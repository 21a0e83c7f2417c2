/// <summary>
/// Holds one integer ID, which starts at 0 until assigned.
/// </summary>
public class PLLevel
{
    public int ID = 0;
}
