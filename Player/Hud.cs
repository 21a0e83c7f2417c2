// The in-game HUD (PLInGameUI): its ReturnMode -1, under which its Update runs through to its end (0 to 6 stop it part
// way), and its margin scalers, each one object with the RectTransform the HUD stretches.
namespace Player
{
    public static partial class Scenes
    {
        static void BuildHud(PLInGameUI hud)
        {
            hud.ReturnMode = -1;
            hud.UIMarginScaler_VRCenter = hud.UIMarginScaler_VRCenter_RectTransform;
            hud.UIMarginScaler_VRLeft = hud.UIMarginScaler_VRLeft_RectTransform;
            hud.UIMarginScaler_VRRight = hud.UIMarginScaler_VRRight_RectTransform;
        }
    }
}
