/*
 * Records a rival ship in the biscuit-selling contest, keeps its running sales total in
 * BiscuitsSold and maps its type to a quip actor ID. Each OnWarp adds a type-dependent number of
 * sales while the rival is alive and the server's contest is still running.
 */
using System;

public class PLPersistantShipInfo_FBRival : PLPersistantShipInfo
{
	/// <summary>
	/// The parameterless form passes E_NONE, faction -1 and no sector, so GetQuipActorID returns
	/// empty and OnWarp adds nothing until Type is set.
	/// </summary>
	public PLPersistantShipInfo_FBRival() : base(EShipType.E_NONE, -1, null, 0, false, false, false, -1, -1)
	{
	}

	public PLPersistantShipInfo_FBRival(EShipType inType, int inFactionID, PLSectorInfo inSector, string shipName, int biscuitsSold, int inModifiers = 0, bool isDestroyed = false, bool isFlagged = false) : base(inType, inFactionID, inSector, inModifiers, isDestroyed, isFlagged, false, -1, -1)
	{
		base.ShipName = shipName;
		this.BiscuitsSold = biscuitsSold;
	}

	public string GetQuipActorID()
	{
		switch (this.Type)
		{
		case EShipType.E_FLUFFY_RIVAL1:
		{
			return "FBRivalQuips_Rival1";
		}
		case EShipType.E_FLUFFY_RIVAL2:
		{
			return "FBRivalQuips_Rival2";
		}
		case EShipType.E_FLUFFY_RIVAL3:
		{
			return "FBRivalQuips_Rival3";
		}
		case EShipType.E_FLUFFY_RIVAL4:
		{
			return "FBRivalQuips_Rival4";
		}
		case EShipType.E_FLUFFY_RIVAL5:
		{
			return "FBRivalQuips_Rival5";
		}
		case EShipType.E_FLUFFY_RIVAL6:
		{
			return "FBRivalQuips_Rival6";
		}
		case EShipType.E_FLUFFY_RIVAL_GENERIC:
		{
			return "FBRivalQuips_Generic";
		}
		}
		// Any type that is not a rival type gets the empty string.
		return string.Empty;
	}

	public override void OnWarp()
	{
		// A missing server instance, a destroyed rival or a finished contest freezes the total.
		if (base.IsShipDestroyed || PLServer.Instance == null || PLServer.Instance.BiscuitContestIsOver)
		{
			return;
		}
		EShipType type = this.Type;
		if (type != EShipType.E_FLUFFY_RIVAL1)
		{
			if (type != EShipType.E_FLUFFY_RIVAL_GENERIC)
			{
				switch (type)
				{
				case EShipType.E_FLUFFY_RIVAL2:
				{
					// Unity's integer Random.Range excludes its upper bound, so this adds 40 to
					// 129.
					this.BiscuitsSold += UnityEngine.Random.Range(40, 130);
					return;
				}
				case EShipType.E_FLUFFY_RIVAL3:
				{
					this.BiscuitsSold += UnityEngine.Random.Range(70, 105);
					return;
				}
				case EShipType.E_FLUFFY_RIVAL4:
				{
					// Rival 4 is the only type with a fixed gain per warp.
					this.BiscuitsSold += 70;
					return;
				}
				case EShipType.E_FLUFFY_RIVAL5:
				{
					this.BiscuitsSold += UnityEngine.Random.Range(30, 130);
					return;
				}
				case EShipType.E_FLUFFY_RIVAL6:
				{
					this.BiscuitsSold += UnityEngine.Random.Range(40, 120);
					return;
				}
				}
				// Any other type adds nothing.
				return;
			}
			this.BiscuitsSold += UnityEngine.Random.Range(5, 70);
			return;
		}
		this.BiscuitsSold += UnityEngine.Random.Range(60, 120);
	}

	public bool WonFBContest;

	public string CurrentQuipStringToDisplay = string.Empty;

	public int RivalID = -1;
}
