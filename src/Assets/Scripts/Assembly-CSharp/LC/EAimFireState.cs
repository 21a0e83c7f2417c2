public enum EAimFireState
{
	FRIENDLY,
	NEUTRAL,
	ENEMY
}
