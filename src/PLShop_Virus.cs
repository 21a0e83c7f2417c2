/*
 * Configures a shop with an empty description whose own stock is only warp drive programs: nine
 * types, each added twice after the base stock. Update blanks the shop's text paragraph every
 * frame, which overrides any text set on it elsewhere.
 */
using UnityEngine;

public class PLShop_Virus : PLShop
{
	protected override void Start()
	{
		base.Start();
		this.Name = "Virus Shop";
		this.Desc = "";
	}

	public override void CreateInitialWares(TraderPersistantDataEntry inPDE)
	{
		base.CreateInitialWares(inPDE);
		// Without a persistent data entry nothing is added here, so the stock comes only from the
		// base call.
		if (inPDE != null)
		{
			// Every type appears in a consecutive pair, giving eighteen wares in total. All of
			// them are built with zero for both numeric arguments.
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.GENTLEMENS_WELCOME, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.GENTLEMENS_WELCOME, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.HULL_POWERED_ARMOR_FLAW, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.HULL_POWERED_ARMOR_FLAW, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.PHALANX_VIRUS_PROGRAM, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.PHALANX_VIRUS_PROGRAM, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SHUTDOWN_DEFENSES, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SHUTDOWN_DEFENSES, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SIPHEN, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SIPHEN, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SYBER_SHEILD, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SYBER_SHEILD, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SITTING_DUCK_VIRUS_PROGRAM, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SITTING_DUCK_VIRUS_PROGRAM, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.TROJAN_HORSE_VIRUS_PROGRAM, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.TROJAN_HORSE_VIRUS_PROGRAM, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.WARP_DISABLE_VIRUS_PROGRAM, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.WARP_DISABLE_VIRUS_PROGRAM, 0, 0));
		}
	}

	protected override void Update()
	{
		base.Update();
		// The null check matters because this runs every frame from the start, and writing to a
		// missing paragraph would throw.
		if (this.MyTextParagraph != null)
		{
			this.MyTextParagraph.Text = "";
		}
	}
}
