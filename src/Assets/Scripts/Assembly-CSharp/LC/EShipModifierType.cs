/// <summary>
/// Values are implicit from 0, with SUBSPACE_COMMS at 0 and FROZEN at 15, so MAX is 16 and equals
/// the modifier count.
/// </summary>
public enum EShipModifierType
{
	SUBSPACE_COMMS,			//Increases the chance to find people that are interested to our ship and gain reputation.  
	ARMORED,				//Places an additional plating on the ship. This doesn't nullify collision dmg.
	BRUTAL,					//Technologically more advanced weapons, but generates a lot of scrap. 
	SWIFT,					//Improved navigation, got to +1 distance on stars.
	RECKLESS,				//Faster thruster, but lower energy output.
	MISSILE_DEFENSE_SYSTEM,	//Chance to be able to protect incoming missile, hit or send it away (+ give you time to move and leave projectile behind. So this could be a pseudo taunt type of move to make enemy to target wrong target - as it will move to where projectile whas. 
	ELITE,					//Increases the chance to get people on board, but also more likely attacked by pirates.
	REPUTABLE,				//Improved negotiation during shop visit - price less.
	SILENT,					//prevents detection and increases chance to find infected things - but also decreases communication channels open.
	IRRADIATED,				//Radiation depot with serie of minigame.
	LEGENDARY,				//Only breaking shields brings full reward money instead of %
	CORRUPTED,				//Will add consequence arbritary, pick random story task when opening locked data-packages.
	SECURE,					//Administrative encounters only and no murder. (murder will still be part of misc encounters)
	VULNERABLE,				//Consequence by higher chance - NOT an explicit murder encounters.
	NEGLECTED,				//Crew systems take more damage and # of crew system breaking variance will be slightly higher.
	FROZEN,					//inspects more pirates that'll try to steel mods from the ship.
	/// <summary>
	/// MAX is not a modifier. Inserting a member before it shifts every later value, including MAX
	/// itself.
	/// </summary>
	MAX
}
