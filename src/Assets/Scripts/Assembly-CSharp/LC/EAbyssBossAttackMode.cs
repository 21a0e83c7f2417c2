/// <summary>
/// Three boss attack modes with explicit values 0 to 2, so DEFAULT is the zero default.
/// </summary>
public enum EAbyssBossAttackMode
{
	DEFAULT = 0,
	SPAWNS = 1,
	FIRE = 2
}
