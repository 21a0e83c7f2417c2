/*
 * Builds a 512x256 map control panel whose rotation-mode and zoom buttons act on the public Map
 * field, and each frame colours the rotation buttons to reflect the current mode. Map must be
 * assigned before any click or Update, since both use it without a check. Both rotation buttons
 * are created with the same name, so pressing either one toggles the mode.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PLAbyssMapScreen : PLUIScreen
{
    public PLAbyssMap Map;

    //-----=====   UI DECLARATIONS   =====-----\\

    private UISprite Panel;
    private UILabel PanelTitleLabel;

    private UISprite RotationMode_AlignToShip;
    private UISprite RotationMode_AlignToWorld;



    protected override void SetupUI()
    {
        base.SetupUI();

        Panel = CreatePanelEditable("Environment Mapping", new Vector3(0.0f, 0.0f, 0.0f), new Vector2(512.0f, 256.0f), UI_White, out PanelTitleLabel, null, UIWidget.Pivot.TopLeft);

        RotationMode_AlignToShip =  CreateButton("ToggleRotationMode", PLLocalize.Localize("Align To Ship", false), new Vector3(20.0f, -60.0f), new Vector2(220.0f, 70.0f), UI_White, Panel.transform, UIWidget.Pivot.TopLeft);
        RotationMode_AlignToWorld =  CreateButton("ToggleRotationMode", PLLocalize.Localize("Align To World", false), new Vector3(20.0f, -140.0f), new Vector2(220.0f, 70.0f), UI_White, Panel.transform, UIWidget.Pivot.TopLeft);

        CreateButton("ZoomIn", PLLocalize.Localize("Zoom In", false), new Vector3(260.0f, -60.0f), new Vector2(220.0f, 70.0f), UI_White, Panel.transform, UIWidget.Pivot.TopLeft);
        CreateButton("ZoomOut", PLLocalize.Localize("Zoom Out", false), new Vector3(260.0f, -140.0f), new Vector2(220.0f, 70.0f), UI_White, Panel.transform, UIWidget.Pivot.TopLeft);
    }

    protected override void Start()
    {
        base.Start();
        ScreenID = PLUIScreen.ScreenType.AbyssMap;
    }

    public override void OnButtonClick(UIWidget inButton)
    {
        base.OnButtonClick(inButton);

        // Dispatches on the widget name given at creation; any other name gets only the base
        // handling.
        switch (inButton.name)
        {
            case "ToggleRotationMode":
                Map.ToggleRotationMode_AlignWithPS();
                return;
            case "ZoomIn":
                // Each zoom step multiplies or divides the target scale by 1.33 and clamps it to
                // 0.5–2.6: from 2.0 one zoom in gives 2.66, clamped to 2.6; from 0.6 one zoom out
                // gives about 0.45, clamped to 0.5.
                Map.TargetScale *= 1.33f;
                Map.TargetScale = Mathf.Clamp(Map.TargetScale, 0.5f, 2.6f);
                return;
            case "ZoomOut":
                Map.TargetScale /= 1.33f;
                Map.TargetScale = Mathf.Clamp(Map.TargetScale, 0.5f, 2.6f);
                return;
        }
    }

    public override void Update()
    {
        base.Update();

        // When GetRotationMode_AlignWithPS is false, Align To Ship takes ClassColors[0] and Align
        // To World is grey; when true the colours swap.
        if (!Map.GetRotationMode_AlignWithPS())
        {
            RotationMode_AlignToShip.color = PLGlobal.Instance.ClassColors[0];
            RotationMode_AlignToWorld.color = Color.grey;
            return;
        }

        RotationMode_AlignToShip.color = Color.grey;
        RotationMode_AlignToWorld.color = PLGlobal.Instance.ClassColors[0];
    }

    public override bool UIIsSetup()
    {
        return (base.UIIsSetup() && Panel != null);
    }
}
