/*
 * Draws the outside HUD for a turret only while one is assigned and its ControlEnabled flag is
 * set, and then asks the outside-world UI to show the turret HUD for it.
 */
using UnityEngine;

public class PLTurretHUD : PLOutsideHUD
{
    protected override void OnGUI()
    {
        if (this.MyTurret != null && this.MyTurret.ControlEnabled)
        {
            base.OnGUI();
            // Called on every OnGUI pass while the conditions hold.
            PLUIOutsideWorldUI.Instance.ActivateTurretHUD(this.MyTurret);
        }
    }

    public PLTurret MyTurret;
}
