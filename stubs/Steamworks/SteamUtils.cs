// Stand-in for Steamworks.NET (Steamworks): SteamUtils. No client: no app id, not a Steam Deck, no gamepad text input.
namespace Steamworks
{
	public static class SteamUtils
	{
		public static AppId_t GetAppID() => AppId_t.Invalid;
		public static bool IsSteamRunningOnSteamDeck() => false;

		public static bool ShowFloatingGamepadTextInput(EFloatingGamepadTextInputMode eKeyboardMode, int nTextFieldXPosition,
			int nTextFieldYPosition, int nTextFieldWidth, int nTextFieldHeight) => false;

		public static bool DismissFloatingGamepadTextInput() => false;
	}
}
