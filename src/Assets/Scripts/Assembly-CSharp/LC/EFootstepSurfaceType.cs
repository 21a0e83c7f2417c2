/// <summary>
/// Nine footstep surfaces numbered 0 to 8, with METAL as the zero default.
/// </summary>
public enum EFootstepSurfaceType
{
	METAL,
	WOOD,
	SAND,
	CARPET,
	LAVA,
	SNOW,
	ROCK,
	MUD,
	DIRT
}
