/*
 * Configures a contraband-dealing shop named Comet Shop and adds processors to its trader record
 * after whatever the base class stocks. Start runs the base setup first and then overwrites the
 * display fields. CreateInitialWares also calls the base first, and appends its own wares only
 * when it is given a persistent data entry.
 */
using UnityEngine;

public class PLShop_Secret : PLShop
{
	protected override void Start()
	{
		base.Start();
		this.Name = "Comet Shop";
		this.Desc = "Unique Processors";
		this.ContrabandDealer = true;
	}

	public override void CreateInitialWares(TraderPersistantDataEntry inPDE)
	{
		base.CreateInitialWares(inPDE);
		if (inPDE != null)
		{
			// The first four processors are built with second argument 2 and the rest with 0. The
			// scrap processor and the second-wind unit are each added twice as separate wares.
			inPDE.ServerAddWare(new PLCPU(ECPUClass.BEAST, 2));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.COMBO, 2));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.BLUE_MOON, 2));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.SKUNK, 2));

			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CLASS_TELEPORT_CAP, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CLASS_TELEPORT_PIL, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CLASS_TELEPORT_SCI, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CLASS_TELEPORT_WPN, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_CLASS_TELEPORT_ENG, 0));

			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_SCRAP_PROCESSOR, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_SCRAP_PROCESSOR, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_SECOND_WIND, 0));
			inPDE.ServerAddWare(new PLCPU(ECPUClass.E_SECOND_WIND, 0));
		}
	}

	protected override void Update()
	{
		base.Update();
	}
}
