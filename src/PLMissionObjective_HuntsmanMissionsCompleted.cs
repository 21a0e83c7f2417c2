/// <summary>
/// Counts how many of a fixed list of mission IDs the server reports as completed, and completes
/// once that count reaches the requested number. CheckIfCompleted rebuilds the count from the
/// server on every call, so it always reflects current server state rather than accumulated events.
/// CustomPostString shows progress as (done/needed).
/// </summary>
public class PLMissionObjective_HuntsmanMissionsCompleted : PLMissionObjective
{
	public PLMissionObjective_HuntsmanMissionsCompleted(int inCount)
	{
		this.m_ShowCompletedMessage = false;
		this.AmountNeeded = inCount;
		this.AmountCompleted = 0;
		// The text never includes the number; the (n/m) suffix from CustomPostString carries it.
		if (this.AmountNeeded > 1)
		{
			this.m_ObjectiveText = PLLocalize.Localize("Complete bounty contracts for the Grey Huntsmen", false);
			return;
		}
		this.m_ObjectiveText = PLLocalize.Localize("Complete a bounty contract for the Grey Huntsmen", false);
	}

	public override void CheckIfCompleted()
	{
		if (PLServer.Instance != null)
		{
			// The count is reset before every recount. Fourteen IDs are checked, so the count
			// ranges from 0 to 14, and an AmountNeeded above 14 can never be met.
			this.AmountCompleted = 0;
			if (PLServer.Instance.HasCompletedMissionWithID(27366))
			{
				this.AmountCompleted++;
			}
			if (PLServer.Instance.HasCompletedMissionWithID(27367))
			{
				this.AmountCompleted++;
			}
			if (PLServer.Instance.HasCompletedMissionWithID(27370))
			{
				this.AmountCompleted++;
			}
			if (PLServer.Instance.HasCompletedMissionWithID(27373))
			{
				this.AmountCompleted++;
			}
			if (PLServer.Instance.HasCompletedMissionWithID(27374))
			{
				this.AmountCompleted++;
			}
			if (PLServer.Instance.HasCompletedMissionWithID(45410))
			{
				this.AmountCompleted++;
			}
			if (PLServer.Instance.HasCompletedMissionWithID(45412))
			{
				this.AmountCompleted++;
			}
			if (PLServer.Instance.HasCompletedMissionWithID(45413))
			{
				this.AmountCompleted++;
			}
			if (PLServer.Instance.HasCompletedMissionWithID(45414))
			{
				this.AmountCompleted++;
			}
			if (PLServer.Instance.HasCompletedMissionWithID(45415))
			{
				this.AmountCompleted++;
			}
			if (PLServer.Instance.HasCompletedMissionWithID(45416))
			{
				this.AmountCompleted++;
			}
			if (PLServer.Instance.HasCompletedMissionWithID(45418))
			{
				this.AmountCompleted++;
			}
			if (PLServer.Instance.HasCompletedMissionWithID(45420))
			{
				this.AmountCompleted++;
			}
			if (PLServer.Instance.HasCompletedMissionWithID(45927))
			{
				this.AmountCompleted++;
			}
		}
		// This is a plain assignment, so IsCompleted follows the latest count. If the server
		// instance is absent, the previous count is reused.
		this.IsCompleted = (this.AmountCompleted >= this.AmountNeeded);
		base.CheckIfCompleted();
	}

	protected override string CustomPostString()
	{
		return " (" + this.AmountCompleted.ToString() + "/" + this.AmountNeeded.ToString() + ")";
	}
}
