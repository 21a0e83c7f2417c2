public partial class PLAcademy
{
	/// <summary>
	/// E_ENG_COMBAT_SIM is the only mode in which PLEngineerPowerTest drains conduit power.
	/// </summary>
	public enum AcademyShipMode
	{
		E_NONE,
		E_INTRO,
		E_PILOTING,
		E_WEAP_TURRETS,
		E_SCI_SENSORDISH_AND_PROBES,
		E_ENG_IDLE,
		E_ENG_COMBAT_SIM
	}
}
