/// <summary>
/// Holds one computer program's name, display name, description, wanted usage and priority, plus an
/// active flag that starts true. Wanted usage reads as 0 while inactive. Actual usage starts at 0
/// and is written from outside, for example by PLComputerSystem when it trims programs to fit a
/// total of 1. GetPriority returns the integer priority as a float, and Update does nothing.
/// </summary>
public class PLProgram
{
	private string Name;

	private string HumanName;

	private string Desc;

	private float Usage;

	private float ActualUsage;

	private int Priority;

	private bool Persistant;

	private bool Active;

	public PLProgram(string inName, string inHumanName, string inDesc, float inUsage, int inPriority)
	{
		Name = inName;
		HumanName = inHumanName;
		Usage = inUsage;
		Desc = inDesc;
		Priority = inPriority;
		ActualUsage = 0f;
		Persistant = false;
		Active = true;
	}

	public string GetHumanName()
	{
		return HumanName;
	}

	public string GetDesc()
	{
		return Desc;
	}

	public bool IsActive()
	{
		return Active;
	}

	public void SetIsActive(bool inActive)
	{
		Active = inActive;
	}

	public void SetPriority(int inPriority)
	{
		Priority = inPriority;
	}

	public float GetPriority()
	{
		return Priority;
	}

	public float GetWantedUsage()
	{
		if (IsActive())
		{
			return Usage;
		}
		return 0f;
	}

	public float GetActualUsage()
	{
		return ActualUsage;
	}

	public void SetActualUsage(float inActualUsage)
	{
		ActualUsage = inActualUsage;
	}

	public string GetName()
	{
		return Name;
	}

	public void Update(PLShipInfoBase myShipInfo)
	{
	}
}
