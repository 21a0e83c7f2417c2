/*
 * Sets up a general goods shop and fills its trader record with shield generators, reactors, warp
 * drive programs, a cloaking system and processors, all after the base stock. Update rewrites the
 * shop's text paragraph every frame, so this fixed string replaces any text set on it elsewhere
 * whenever the paragraph exists.
 */
using UnityEngine;

public class PLShop_Sylvassi : PLShop
{
	protected override void Start()
	{
		base.Start();
		this.Name = "Sylvassi Shop";
		this.Desc = "General goods vendor";
	}

	public override void CreateInitialWares(TraderPersistantDataEntry inPDE)
	{
		base.CreateInitialWares(inPDE);
		// A null entry skips every addition here, but the base call above still receives it.
		if (inPDE != null)
		{
			// Shields and reactors each come with second argument 1 and with 3, giving two entries
			// per type.
			inPDE.ServerAddWare(new PLShieldGenerator(EShieldGeneratorType.E_SYVASSI_SHIELDS, 1));
			inPDE.ServerAddWare(new PLShieldGenerator(EShieldGeneratorType.E_SYVASSI_SHIELDS, 3));
			inPDE.ServerAddWare(new PLReactor(EReactorType.E_SYLVASSI_REACTOR, 1));
			inPDE.ServerAddWare(new PLReactor(EReactorType.E_SYLVASSI_REACTOR, 3));


			// Each warp drive program type and each processor type below is added twice, so the
			// stock holds two separate copies of each; the cloaking system is added once.
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.EXTENDED_SHIELDS, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.EXTENDED_SHIELDS, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.QUANTUM_TUNNEL, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.QUANTUM_TUNNEL, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SHOCK_THE_SYSTEM, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SHOCK_THE_SYSTEM, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SYVASSI_CAPACITOR, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.SYVASSI_CAPACITOR, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.RANDOM_CHARGER, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.RANDOM_CHARGER, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.WR_NEXT, 0, 0));
			inPDE.ServerAddWare(new PLWarpDriveProgram(EWarpDriveProgramType.WR_NEXT, 0, 0));
			inPDE.ServerAddWare(new PLCloakingSystem(ECloakingSystemType.E_SYVASSI, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_RESEARCH_PIPELINE_MODULE, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_RESEARCH_PIPELINE_MODULE, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.SYVASSI_CYBER_DEF, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.SYVASSI_CYBER_DEF, 0));
		}
	}

	protected override void Update()
	{
		base.Update();
		if (this.MyTextParagraph != null)
		{
			this.MyTextParagraph.Text = "GOODS FOR SALE. PURCHASE YES";
		}
	}
}
