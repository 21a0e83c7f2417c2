/*
 * Runs a ship computer that holds a list of programs and shares one unit of capacity among them.
 * Start fills the list with five default programs. Each Update first recomputes every program's
 * actual usage, then ticks each program with the ship info. Programs are read only through their
 * usage, priority and active accessors.
 */
using System.Collections.Generic;

public class PLComputerSystem : PLMainSystem
{
	private List<PLProgram> RunningPrograms = new List<PLProgram>();

	private float ComputerTotalUsage;

	protected override void Start()
	{
		base.Start();
		ComputerTotalUsage = 0f;
		StartDefaultPrograms();
		m_SystemID = 3;
	}

	protected override void Update()
	{
		base.Update();
		DetermineActualUsage();
		foreach (PLProgram runningProgram in RunningPrograms)
		{
			runningProgram.Update(MyShipInfo);
		}
	}

	/// <summary>
	/// Copies each program's wanted usage into its actual usage, and sums the wanted usage. If the
	/// sum reaches 1, programs are trimmed round-robin until the excess is gone.
	/// </summary>
	private void DetermineActualUsage()
	{
		float num = 0f;
		ComputerTotalUsage = 0f;
		foreach (PLProgram runningProgram in RunningPrograms)
		{
			num += runningProgram.GetWantedUsage();
			runningProgram.SetActualUsage(runningProgram.GetWantedUsage());
		}
		// A total below 1 fits, so every program keeps its full wanted usage. The defaults add up
		// to 1.3, so they take the trimming path.
		if (num < 1f)
		{
			ComputerTotalUsage = num;
			return;
		}
		float num2 = num - 1f;
		ComputerTotalUsage = 1f;
		int num3 = 0;
		while (num2 > 0f)
		{
			if (RunningPrograms[num3].IsActive())
			{
				// The cut fraction falls as priority rises. Priority 1 cuts 28% per pass and
				// priority 2 cuts 6%. For example, the 0.7 firewall at priority 2 drops to 0.658,
				// which removes 0.042 of the 0.3 excess.
				float num4 = 0.5f - (float)RunningPrograms[num3].GetPriority() * 0.22f;
				float num5 = RunningPrograms[num3].GetActualUsage() * (1f - num4);
				num2 -= RunningPrograms[num3].GetActualUsage() - num5;
				RunningPrograms[num3].SetActualUsage(num5);
			}
			num3++;
			if (num3 >= RunningPrograms.Count)
			{
				num3 = 0;
			}
		}
	}

	private void StartDefaultPrograms()
	{
		RunningPrograms.Add(new PLFirewallProgram(0.7f));
		RunningPrograms.Add(new PLVirusScannerProgram(0.3f));
		RunningPrograms.Add(new PLMonitorProgram(0.1f));
		RunningPrograms.Add(new PLLifeSupportProgram(0.1f));
		RunningPrograms.Add(new PLWeaponTargetingProgram(0.1f));
	}

	public List<PLProgram> GetRunningPrograms()
	{
		return RunningPrograms;
	}
}
