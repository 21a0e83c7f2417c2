// The in-game HUD's inspector values: ReturnMode -1, under which PLInGameUI.Update runs through to its end (0 to 6 stop it
// part way).
namespace Player
{
    public static partial class Scenes
    {
        static void BuildHud(PLInGameUI hud)
        {
            hud.ReturnMode = -1;
            // The margin scalers are the HUD's roots that its RectTransform fields stretch (one object each).
            hud.UIMarginScaler_VRCenter = hud.UIMarginScaler_VRCenter_RectTransform;
            hud.UIMarginScaler_VRLeft = hud.UIMarginScaler_VRLeft_RectTransform;
            hud.UIMarginScaler_VRRight = hud.UIMarginScaler_VRRight_RectTransform;
        }
    }
}
