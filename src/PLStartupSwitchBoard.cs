/*
 * Drives three startup switches on a ship from a three-flag status array that callers change
 * through SetStatus. Each frame, Update pushes those flags into the switches and recolours each
 * switch light and renderer material from the switch state. It also copies the flags into a
 * delayed LateStatus copy. The recolouring and the copy both wait until AnimationLateDelay has
 * passed since the last network startup status update. Switch one gates the others: when its
 * delayed flag is off, switches two and three are forced off.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class PLStartupSwitchBoard : MonoBehaviour
{
	public PLStartupSwitch SwitchOne;

	public PLStartupSwitch SwitchTwo;

	public PLStartupSwitch SwitchThree;

	private List<PLStartupSwitch> AllSwitches = new List<PLStartupSwitch>();

	[HideInInspector]
	public PLShipInfo MyShipInfo;

	/// <summary>
	/// Indexed 0 to 2 to match SwitchOne to SwitchThree; any other id passed to SetStatus or the
	/// getters throws.
	/// </summary>
	private bool[] Status = new bool[3];

	private bool[] LateStatus = new bool[3];

	private float AnimationLateDelay = 0.3f;

	/// <summary>
	/// Starting at float.MinValue makes the first power failure always pass the 5 second gap check
	/// in SetStatus.
	/// </summary>
	private float LastPowerFailureTime = float.MinValue;

	private Renderer MyRenderer;

	private void Awake()
	{
		this.Status[0] = true;
		this.Status[1] = true;
		this.Status[2] = true;
		this.LateStatus[0] = true;
		this.LateStatus[1] = true;
		this.LateStatus[2] = true;
		this.AllSwitches.Add(this.SwitchOne);
		this.AllSwitches.Add(this.SwitchTwo);
		this.AllSwitches.Add(this.SwitchThree);
		this.MyRenderer = base.GetComponent<Renderer>();
	}

	private void Update()
	{
		if (this.AllSwitches != null && this.MyRenderer != null)
		{
			int i = 0;
			foreach (PLStartupSwitch plstartupSwitch in this.AllSwitches)
			{
				if (plstartupSwitch != null && Time.time - PLNetworkManager.Instance.LastFixedTime_RecievedStartupStatusUpdate > this.AnimationLateDelay)
				{
					// This reads the switch state pushed at the end of the previous frame, since
					// the pushes below run after this loop.
					if (plstartupSwitch.GetShouldBeActive())
					{
						plstartupSwitch.MyLight.color = Color.green;
						plstartupSwitch.MyLight.range = 0.7f;
						// Material slot 1 + i belongs to switch i, so the first material is never
						// recoloured.
						this.MyRenderer.materials[1 + i].color = Color.green;
					}
					else
					{
						plstartupSwitch.MyLight.color = Color.red;
						plstartupSwitch.MyLight.range = 2f;
						this.MyRenderer.materials[1 + i].color = Color.red;
					}
				}
				i++;
			}
		}
		if (PLNetworkManager.Instance != null && Time.time - PLNetworkManager.Instance.LastFixedTime_RecievedStartupStatusUpdate > this.AnimationLateDelay)
		{
			this.LateStatus[0] = this.Status[0];
			this.LateStatus[1] = this.Status[1];
			this.LateStatus[2] = this.Status[2];
			// With switch one off, switches two and three go off in both copies, so turning one
			// back on does not by itself restore them.
			if (!this.LateStatus[0])
			{
				this.Status[1] = false;
				this.Status[2] = false;
				this.LateStatus[1] = false;
				this.LateStatus[2] = false;
				if (this.SwitchTwo != null)
				{
					this.SwitchTwo.SetShouldBeActive(false);
				}
				if (this.SwitchThree != null)
				{
					this.SwitchThree.SetShouldBeActive(false);
				}
			}
		}
		if (this.SwitchOne != null)
		{
			this.SwitchOne.SetShouldBeActive(this.Status[0]);
		}
		if (this.SwitchTwo != null)
		{
			this.SwitchTwo.SetShouldBeActive(this.Status[1]);
		}
		if (this.SwitchThree != null)
		{
			this.SwitchThree.SetShouldBeActive(this.Status[2]);
		}
	}

	public void SetStatus(int id, bool status)
	{
		this.Status[id] = status;
		// The power failure sound plays only when switch one turns off, the local player's pawn is
		// aboard this ship, and at least 5 seconds have passed since the last one.
		if (!status && id == 0 && PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.CurrentShip == this.MyShipInfo && Time.time - this.LastPowerFailureTime > 5f)
		{
			this.LastPowerFailureTime = Time.time;
			PLMusic.PostEvent("play_ship_generic_internal_power_failure", base.gameObject);
		}
	}

	public bool GetStatus(int id)
	{
		return this.Status[id];
	}

	public bool GetLateStatus(int id)
	{
		return this.LateStatus[id];
	}
}
