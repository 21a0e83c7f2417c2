/*
 * Shows an anonymous stat-tracking consent prompt that the user cannot close without answering,
 * and stores the choice as the "true" or "false" string option "StatsConsent" before closing.
 */
using UnityEngine;

public class PLStatsConsentMenu : PLMenu
{
    public override void Start(PLMainMenu inMainMenu)
    {
        base.Start(inMainMenu);

        this.borderWidth    = 0.6f;
        this.borderHeight   = 0.4f;
        this.borderMinWidth = 580f;
        this.borderMinHeight = 340f;

        // The menu can only be dismissed through one of the two buttons.
        this.userCanClose   = false;
        this.MenuTitle      = "Stat Tracking Confirmation";
    }

    public override void Draw(bool inputEnabled = true)
    {
        base.Draw(inputEnabled);
        
        // Both buttons are 200 px wide and centred 140 px either side of the border's middle:
        // enable on the right, disable on the left. The inputEnabled check comes after GUI.Button,
        // so the buttons are still drawn when input is off and only the click is ignored.
        if (GUI.Button(new Rect(this.BorderRect.x + this.BorderRect.width * 0.5f + 140f - 100f, this.BorderRect.y + 250f, 200f, 70f), "Enable Anonymous Stat Tracking", PLGlobal.Instance.guiStyleStatsConsentButton)&& inputEnabled)
        {
            PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("StatsConsent", "true");
            MainMenu.CloseActiveMenu();
            // Returns so that the explanatory label is not drawn after the menu has closed.
            return;
        }
        if (GUI.Button(new Rect(this.BorderRect.x + this.BorderRect.width * 0.5f - 140f - 100f, this.BorderRect.y + 250f, 200f, 70f), "Disable Anonymous Stat Tracking", PLGlobal.Instance.guiStyleStatsConsentButton) && inputEnabled)
        {
            PLXMLOptionsIO.Instance.CurrentOptions.SetStringValue("StatsConsent", "false");
            MainMenu.CloseActiveMenu();
            return;
        }

        GUI.Label(new Rect(this.BorderRect.x + this.borderMargin, this.BorderRect.y + this.borderMargin + 40f, this.BorderRect.width - this.borderMargin * 2f, 300f), "We have implemented a simple event tracking system that will allow us to learn more about how players are interacting with the game systems.\n\nIf do not want anonymous session / behavior data securely sent to Driftwood Studio you can opt-out below.\n\nThis data will be used to improve PULSAR and keep us working on issues that matter most to our player base!\n\n You can change your mind later in the Game Settings menu.", PLGlobal.Instance.guiStyleStatsConsentText);
    }
}
