/*
 * Shows the module's UI only when the locally viewed pawn is aboard OptionalShipInfo, in LocalPawn
 * camera mode, with the starmap closed and exterior view off. SetActive is called only when the
 * state changes. The light is white while upgrade materials are above 0, and green otherwise,
 * including when no server exists.
 */
using UnityEngine;

public class PLAbyssMissileRefillModule : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        if (this.UIRoot != null)
        {
            if (PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.CurrentShip == this.OptionalShipInfo && PLCameraSystem.Instance.GetModeString() == "LocalPawn" && !PLStarmap.Instance.IsActive && !PLNetworkManager.Instance.ViewedPawn.ExteriorViewActive())
            {
                if (!this.UIRoot.gameObject.activeSelf)
                {
                    this.UIRoot.gameObject.SetActive(true);
                }
            }
            else if (this.UIRoot.gameObject.activeSelf)
            {
                this.UIRoot.gameObject.SetActive(false);
            }
        }
        if (PLServer.Instance != null && PLServer.Instance.CurrentUpgradeMats > 0)
        {
            this.MyLight.color = Color.white;
            return;
        }
        this.MyLight.color = Color.green;
    }

    public Light MyLight;

    public PLShipInfo OptionalShipInfo;

    public GameObject UIRoot;
}
