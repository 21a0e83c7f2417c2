/*
 * Shows the ship docked at MyDepot and offers three hull repair requests. Every frame, Update
 * reads the target ship's shields and hull and asks PLRepairDepot.GetAutoPurchaseInfo for an
 * amount and price to label the auto button. It hides all three buttons when that price is zero or
 * shields are up. OnButtonClick sends the chosen repair to the master client as an RPC and leaves
 * the repair itself to that client.
 */
using UnityEngine;

public class PLRepairDepotScreen : PLUIScreen
{
	public PLRepairDepot MyDepot;
	
	private UISprite RepairPanel;
	
	private UILabel Status_ShipInBay;
	
	private UILabel Status_ShipShieldStatus;
	
	private UILabel Status_ShipHullStatus;
	
	private UISprite Repair_Fixed;
	
	private UISprite Repair_Auto;
	
	private UISprite Repair_Discount;
	
	private UILabel Repair_Auto_Label;
	
	private UILabel Repair_Discount_Label;
	protected override void SetupUI()
	{
		base.SetupUI();
		this.RepairPanel = base.CreatePanel("Repair Vessel", Vector3.zero, new Vector2(512f, 512f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		this.Status_ShipInBay = base.CreateLabel("", new Vector3(256f, -60f, 0f), 14, Color.white, this.RepairPanel.transform, UIWidget.Pivot.Center);
		this.Status_ShipShieldStatus = base.CreateLabel("", new Vector3(256f, -100f, 0f), 14, Color.white, this.RepairPanel.transform, UIWidget.Pivot.Center);
		this.Status_ShipHullStatus = base.CreateLabel("", new Vector3(256f, -140f, 0f), 14, Color.white, this.RepairPanel.transform, UIWidget.Pivot.Center);
		float inSizeLocalX = 400f;
		// The fixed option always asks for 50 hull at 100 credits, matching the RPC arguments sent
		// in OnButtonClick.
		this.Repair_Fixed = base.CreateButton("Repair_Fixed", "REPAIR 50 HULL FOR 100 CR", new Vector3(20f, -250f, 0f), new Vector2(inSizeLocalX, 50f), Color.white, this.RepairPanel.transform, UIWidget.Pivot.TopLeft);
		// Starts with a placeholder label that Update rewrites every frame with the current amount
		// and price.
		this.Repair_Auto = base.CreateButtonEditable("Repair_Auto", "--", new Vector3(20f, -310f, 0f), new Vector2(inSizeLocalX, 50f), Color.white, out this.Repair_Auto_Label, this.RepairPanel.transform, UIWidget.Pivot.TopLeft);
		this.Repair_Discount = base.CreateButtonEditable("Repair_Discount", "REPAIR ALL HULL [FREE]", new Vector3(20f, -370f, 0f), new Vector2(inSizeLocalX, 50f), Color.white, out this.Repair_Discount_Label, this.RepairPanel.transform, UIWidget.Pivot.TopLeft);
	}

	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && this.RepairPanel != null;
	}
	public override void OnButtonClick(UIWidget inButton)
	{
		base.OnButtonClick(inButton);
		string name = inButton.name;
		if (name != null)
		{
			if (name == "Repair_Fixed")
			{
				if (this.MyDepot != null && this.MyDepot.TargetShip != null)
				{
					// The arguments are ship ID, hull amount and credit cost, in that order.
					PLServer.Instance.photonView.RPC("ServerRepairHull", PhotonTargets.MasterClient, new object[]
					{
						this.MyDepot.TargetShip.ShipID,
						50,
						100
					});
				}
			}
			else if (name == "Repair_Auto")
			{
				if (this.MyDepot != null && this.MyDepot.TargetShip != null)
				{
					int inHullAmount;
					int inCRCost;
					// Amount and price are recomputed at click time instead of read from the
					// label, so they reflect the ship at that moment.
					PLRepairDepot.GetAutoPurchaseInfo(this.MyDepot.TargetShip, out inHullAmount, out inCRCost, 2);
					PLServer.Instance.photonView.RPC("ServerRepairHull", PhotonTargets.MasterClient, new object[]
					{
						this.MyDepot.TargetShip.ShipID,
						inHullAmount,
						inCRCost
					});
				}
			}
			else if (name == "Repair_Discount" && this.MyDepot != null && this.MyDepot.TargetShip != null)
			{
				int inHullAmount2;
				int num;
				// Repairs the same amount as the auto option but at zero cost, then raises chaos
				// by 0.002 per hull point; for example 250 hull adds 0.5.
				PLRepairDepot.GetAutoPurchaseInfo(this.MyDepot.TargetShip, out inHullAmount2, out num, 2);
				PLServer.Instance.photonView.RPC("ServerRepairHull", PhotonTargets.MasterClient, new object[]
				{
					this.MyDepot.TargetShip.ShipID,
					inHullAmount2,
					0
				});
				PLServer.Instance.photonView.RPC("ServerChaosIncrease", PhotonTargets.MasterClient, new object[]
				{
					(float)inHullAmount2 * 0.002f
				});
			}
		}
	}

	public override void Update()
	{
		base.Update();
		if (this.MyDepot != null && this.UIIsSetup())
		{
			if (this.MyDepot.TargetShip != null)
			{
				this.Status_ShipInBay.text = "Target: " + PLReadableStringManager.Instance.GetFormattedResultFromInputString(this.MyDepot.TargetShip.ShipNameValue);
				// Inactive shields show in green and active shields in red, using the bracketed
				// color tags in the label text.
				this.Status_ShipShieldStatus.text = ((!this.MyDepot.TargetShip.ShieldIsActive) ? "[00ff00]SHLD: INACTIVE[-]" : "[ff0000]SHLD: ACTIVE[-]");
				this.Status_ShipHullStatus.text = "HULL: " + this.MyDepot.TargetShip.MyStats.HullCurrent.ToString("0") + " / " + this.MyDepot.TargetShip.MyStats.HullMax.ToString("0");
				int num;
				int num2;
				PLRepairDepot.GetAutoPurchaseInfo(this.MyDepot.TargetShip, out num, out num2, 2);
				this.Repair_Auto_Label.text = "REPAIR " + num.ToString() + " HULL FOR " + num2.ToString() + " CR";
				bool active = true;
				// A zero price or active shields hide all three buttons together, including the
				// fixed and free ones.
				if (num2 == 0 || this.MyDepot.TargetShip.ShieldIsActive)
				{
					active = false;
				}
				PLGlobal.SafeGameObjectSetActive(this.Repair_Fixed.gameObject, active);
				PLGlobal.SafeGameObjectSetActive(this.Repair_Auto.gameObject, active);
				PLGlobal.SafeGameObjectSetActive(this.Repair_Discount.gameObject, active);
			}
			else
			{
				// With no ship in the bay, the status lines are cleared and every repair button is
				// hidden.
				this.Status_ShipInBay.text = "Target: NONE";
				this.Status_ShipShieldStatus.text = "";
				this.Status_ShipHullStatus.text = "";
				PLGlobal.SafeGameObjectSetActive(this.Repair_Fixed.gameObject, false);
				PLGlobal.SafeGameObjectSetActive(this.Repair_Auto.gameObject, false);
				PLGlobal.SafeGameObjectSetActive(this.Repair_Discount.gameObject, false);
			}
		}
	}
}
