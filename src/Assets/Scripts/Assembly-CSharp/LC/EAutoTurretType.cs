/// <summary>
/// One turret kind, RAILGUN at 0, with MAX at 1 equal to the count of kinds.
/// </summary>
public enum EAutoTurretType
{
	RAILGUN,
	MAX
}
