/// <summary>
/// A subclass of PLPawn that declares no members, so it has only PLPawn's behaviour.
/// </summary>
public class PLPawn_Conrad : PLPawn
{
}
