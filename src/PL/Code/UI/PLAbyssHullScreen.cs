/*
 * Builds a 512x512 submersible monitor panel and refreshes it each frame from
 * PLAbyssShipInfo.Instance. It shows exterior temperature and toxicity labels, a depth or
 * max-pressure readout, a translator level with a fractional progress bar, and flood and pressure
 * bars. SetupUI must run before Update, because Update writes to the labels and mask panels that
 * SetupUI creates. Three danger flags plus firstFrameForText ensure label text is reassigned only
 * when a state flips, while colours are set every frame. The readouts are left as they are while
 * PLAbyssShipInfo.Instance is null.
 */
using System.Runtime;
using System.Threading;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PLAbyssHullScreen : PLUIScreen
{
    //-----=====   UI VARIABLE DECLARATIONS   =====-----\\

    private UISprite Panel;
    private UILabel PanelTitleLabel;

    private UISprite PressureBar;
    private UIPanel PressureMaskPanel;

    private UISprite FloodBar;
    private UIPanel FloodMaskPanel;

    private UILabel ExteriorConditions_Temp;
    private UILabel ExteriorConditions_Toxic;

    private UILabel TranslatorLevel;
    private UISprite TranslatorLevelBar;
    private UIPanel TranslatorLevelMaskPanel;

    private UILabel DepthValue;

    /// <summary>
    /// Starts with an empty format and -1; SetupUI replaces the format with the localized "LEVEL:
    /// {0}" before Update supplies the integer level.
    /// </summary>
    private PLCachedFormatString<int> TranslatorLevelCachedText = new PLCachedFormatString<int>("", -1);
    /// <summary>
    /// Forces each text branch in Update to write its label on the first pass that sees ship info,
    /// whatever the danger flags hold; cleared at the end of that pass.
    /// </summary>
    private bool firstFrameForText = true;

    //-------------------

    private bool temp_Danger;
    private bool toxic_Danger;
    private bool pressure_Danger;

    //-------------------



    protected override void SetupUI()
    {
		base.SetupUI();

        Panel = CreatePanelEditable("Submersible Monitor", new Vector3(0.0f, 0.0f, 0.0f), new Vector2(512.0f, 512.0f), UI_White, out PanelTitleLabel, null, UIWidget.Pivot.TopLeft);

        TranslatorLevelCachedText.Format = PLLocalize.Localize("LEVEL: {0}", false);

        // Things on the left
        CreateLabel("EXTERIOR CONDITIONS", new Vector3(130.0f, -70.0f), 13, UI_White, Panel.transform, UIWidget.Pivot.Center);
        ExteriorConditions_Temp =  CreateLabel("TEMP", new Vector3(130.0f, -130.0f), 20, UI_White, Panel.transform, UIWidget.Pivot.Center);
        ExteriorConditions_Toxic =  CreateLabel("TOXIC", new Vector3(130.0f, -180.0f), 20, UI_White, Panel.transform, UIWidget.Pivot.Center);

        CreateLabel("FLOOD LEVEL", new Vector3(382.0f, -70.0f), 13, UI_White, Panel.transform, UIWidget.Pivot.Center);
        // Each bar is driven through its out mask panel; Update moves that panel's clipOffset to
        // show the fill fraction.
        FloodBar = CreateHorizontalBar(new Vector3(302.0f, -100.0f), new Vector2(160.0f, 60.0f), 1.0f, UI_PoweredBlue, Panel.transform, out FloodMaskPanel, UI_White);

        CreateLabel("PRESSURE", new Vector3(382.0f, -200.0f), 13, UI_White, Panel.transform, UIWidget.Pivot.Center);
        PressureBar = CreateHorizontalBar(new Vector3(302.0f, -230.0f), new Vector2(160.0f, 60.0f), 1.0f, UI_Yellow, Panel.transform, out PressureMaskPanel, UI_Yellow);

        CreateLabel("TRANSLATOR", new Vector3(130.0f, -270.0f), 13, UI_White, Panel.transform, UIWidget.Pivot.Center);
        TranslatorLevel = CreateLabel("LEVEL", new Vector3(130.0f, -330.0f), 20, Color.white, Panel.transform, UIWidget.Pivot.Center);
        TranslatorLevelBar = CreateHorizontalBar(new Vector3(50.0f, -370.0f), new Vector2(160.0f, 30.0f), 1.0f, Color.green, Panel.transform, out TranslatorLevelMaskPanel, UI_White);

        CreateLabel("DEPTH", new Vector3(382.0f, -340.0f), 13, UI_White, Panel.transform, UIWidget.Pivot.Center);
        DepthValue = CreateLabel("1 km", new Vector3(382.0f, -390.0f), 20, Color.white, Panel.transform, UIWidget.Pivot.Center);
    }

    protected override void Start()
    {
		base.Start();
        ScreenID = PLUIScreen.ScreenType.AbyssHull;
    }

    public override void Update()
    {
        base.Update();

        if (PLAbyssShipInfo.Instance != null)
        {
            #region EXTERIOR CONDITIONS

            // Above 0.33 the label reads danger and blinks: Time.time % 1 below 0.5 gives red, so
            // at 12.3 s it is red and at 12.7 s white.
            if (PLAbyssShipInfo.Instance.LastRecorded_ExteriorTemp > 0.33f)
            {
                if (!temp_Danger || firstFrameForText)
                {
                    temp_Danger = true;
                    ExteriorConditions_Temp.text = PLLocalize.Localize("TEMP: DANGER", false);
                }

                ExteriorConditions_Temp.color = ((Time.time % 1.0f < 0.5f) ? Color.red : Color.white);
            }
            else
            {
                if (temp_Danger || firstFrameForText)
                {
                    temp_Danger = false;
                    ExteriorConditions_Temp.text = PLLocalize.Localize("TEMP: NOMINAL", false);
                }

                ExteriorConditions_Temp.color = Color.white;
            }

            // Same 0.33 threshold and half-second red/white blink as the temperature label.
            if (PLAbyssShipInfo.Instance.LastRecorded_ExteriorToxic > 0.33f)
            {
                if (!toxic_Danger || firstFrameForText)
                {
                    toxic_Danger = true;
                    ExteriorConditions_Toxic.text = PLLocalize.Localize("TOXIC: DANGER", false);
                }

                ExteriorConditions_Toxic.color = ((Time.time % 1.0f < 0.5f) ? Color.red : Color.white);
            }
            else
            {
                if (toxic_Danger || firstFrameForText)
                {
                    toxic_Danger = false;
                    ExteriorConditions_Toxic.text = PLLocalize.Localize("TOXIC: NOMINAL", false);
                }

                ExteriorConditions_Toxic.color = Color.white;
            }

            #endregion


            if (PLAbyssShipInfo.Instance.InMaxPressureScenario())
            {
                if (!pressure_Danger || firstFrameForText)
                {
                    pressure_Danger = true;
                    DepthValue.text = PLLocalize.Localize("MAX PRESSURE", false);
                }

                // Colour ramps from white toward red over each second and snaps back at every
                // whole second, since Time.time % 1 runs from 0 to just under 1.
                DepthValue.color = Color.Lerp(UI_White, Color.red, Time.time % 1.0f);
            }
            else
            {
                // Only the flag is cleared here; the depth text below is rewritten every frame,
                // which replaces the max-pressure message.
                if (pressure_Danger || firstFrameForText)
                {
                    pressure_Danger = false;
                }

                // Depth is negated and scaled to kilometres with one decimal: a GetDepth of -1200
                // shows "1.2 km".
                DepthValue.text = (PLAbyssShipInfo.Instance.GetDepth() * -0.001f).ToString("0.0") + PLLocalize.Localize(" km", false);
                DepthValue.color = UI_White;
            }

            // The floor of the solving ability is the displayed level; 2.7 shows level 2, and the
            // translator bar below shows the 0.7 remainder.
            TranslatorLevelCachedText.SetObjs_CheckForDifference(Mathf.FloorToInt(PLAbyssTranslationLogUI.CurrentSolvingAbility(PLAbyssShipInfo.Instance)));
            TranslatorLevel.text = TranslatorLevelCachedText.ToString();

            // Shifts each clip region by (fraction - 1) * width: a fraction of 1 gives offset 0,
            // and 0.25 with a width of 160 gives -120.
            FloodMaskPanel.clipOffset = new Vector2((PLAbyssShipInfo.Instance.FloodLevel - 1.0f) * FloodMaskPanel.width, 0.0f);
            // Uses only the fractional part of the solving ability, so the bar restarts from empty
            // at each new level; 2.7 gives (0.7 - 1) * width.
            TranslatorLevelMaskPanel.clipOffset = new Vector2((((PLAbyssTranslationLogUI.CurrentSolvingAbility(PLAbyssShipInfo.Instance) % 1.0f) - 1.0f) * TranslatorLevelMaskPanel.width), 0.0f);
            PressureMaskPanel.clipOffset = new Vector2((PLAbyssShipInfo.Instance.PressureBuildup - 1.0f) * PressureMaskPanel.width, 0.0f);

            // Cleared only after every label has been written once with ship info present.
            firstFrameForText = false;
        }
    }

    public override bool UIIsSetup()
    {
        // Reports ready only once SetupUI has created the panel.
        return (base.UIIsSetup() && Panel != null);
    }
}
