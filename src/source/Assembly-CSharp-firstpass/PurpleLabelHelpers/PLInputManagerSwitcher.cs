/*
 * Keeps the standard UI input module and graphic raycaster enabled when XR is off, and the OVR
 * raycaster and input module enabled when XR is on. It rechecks every frame, so toggling XR at
 * runtime switches UI input between the two sets. Components not found on the object are skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PLInputManagerSwitcher : MonoBehaviour
{
    private PLStandaloneInputModule StandaloneInput;
    private PLGraphicRaycaster GraphicRaycaster;

    private OVRRaycaster VRRaycaster;
    private OVRInputModule VRInputModule;

    private void Start()
    {
        StandaloneInput = GetComponent<PLStandaloneInputModule>();
        GraphicRaycaster = GetComponent<PLGraphicRaycaster>();
        VRRaycaster = GetComponent<OVRRaycaster>();
        VRInputModule = GetComponent<OVRInputModule>();
    }

    private void Update()
    {
        if (StandaloneInput != null)
            StandaloneInput.enabled = !PLSteamVR_AllPlatforms.XRSettingsenabled;

        if (GraphicRaycaster != null)
            GraphicRaycaster.enabled = !PLSteamVR_AllPlatforms.XRSettingsenabled;

        if (VRRaycaster != null)
            VRRaycaster.enabled = PLSteamVR_AllPlatforms.XRSettingsenabled;

        if (VRInputModule != null)
            VRInputModule.enabled = PLSteamVR_AllPlatforms.XRSettingsenabled;
    }
}
