// Stand-in for Steamworks.NET (Steamworks): SteamInput. No client: Init fails, no controllers are connected,
// handles are 0 and action data is inactive.
namespace Steamworks
{
	public static class SteamInput
	{
		public static bool Init(bool bExplicitlyCallRunFrame) => false;
		public static int GetConnectedControllers(InputHandle_t[] handlesOut) => 0;
		public static ESteamInputType GetInputTypeForHandle(InputHandle_t inputHandle) => ESteamInputType.k_ESteamInputType_Unknown;
		public static bool ShowBindingPanel(InputHandle_t inputHandle) => false;
		public static InputActionSetHandle_t GetActionSetHandle(string pszActionSetName) => default;
		public static void ActivateActionSetLayer(InputHandle_t inputHandle, InputActionSetHandle_t actionSetLayerHandle) { }
		public static void DeactivateActionSetLayer(InputHandle_t inputHandle, InputActionSetHandle_t actionSetLayerHandle) { }
		public static InputDigitalActionHandle_t GetDigitalActionHandle(string pszActionName) => default;
		public static InputAnalogActionHandle_t GetAnalogActionHandle(string pszActionName) => default;
		public static InputDigitalActionData_t GetDigitalActionData(InputHandle_t inputHandle, InputDigitalActionHandle_t digitalActionHandle) => default;
		public static InputAnalogActionData_t GetAnalogActionData(InputHandle_t inputHandle, InputAnalogActionHandle_t analogActionHandle) => default;

		public static int GetDigitalActionOrigins(InputHandle_t inputHandle, InputActionSetHandle_t actionSetHandle,
			InputDigitalActionHandle_t digitalActionHandle, EInputActionOrigin[] originsOut) => 0;

		public static int GetAnalogActionOrigins(InputHandle_t inputHandle, InputActionSetHandle_t actionSetHandle,
			InputAnalogActionHandle_t analogActionHandle, EInputActionOrigin[] originsOut) => 0;

		/// <summary>
		/// Both return an empty string in this stub, while Steamworks.NET returns the origin's
		/// display name and the path of its glyph image from the Steam client.
		/// </summary>
		public static string GetStringForActionOrigin(EInputActionOrigin eOrigin) => "";
		public static string GetGlyphForActionOrigin_Legacy(EInputActionOrigin eOrigin) => "";
	}
}
