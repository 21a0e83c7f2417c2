/*
 * Collects tooltip requests in a static list and draws only the first one in OnGUI. Update empties
 * the list, so a caller must call AddRequest again each frame to keep its tooltip on screen.
 * GetHudScalar maps the HUDScale option linearly, 0 giving 0.2 and 1 giving 1.5.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PLTooltip : MonoBehaviour
{
    public CanvasScaler TooltipCanvasScalar;

    private void Update()
    {
        PLTooltip.AllTooltipRequests.Clear();
    }

    public static float GetHudScalar()
    {
        return 0.2f + PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("HUDScale") * 1.3f;
    }

    private void OnGUI()
    {
        // The negative depth draws this GUI above GUI scripts with a higher depth.
        GUI.depth = -2;
        if (PLTooltip.AllTooltipRequests.Count > 0)
        {
            PLTooltip.AllTooltipRequests[0].Draw();
        }
    }

    public static void AddRequest(PLTooltipRequest inRequest)
    {
        PLTooltip.AllTooltipRequests.Add(inRequest);
    }

    public static List<PLTooltipRequest> AllTooltipRequests = new List<PLTooltipRequest>();
}
