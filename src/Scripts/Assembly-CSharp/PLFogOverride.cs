/*
 * Once the game is initialised with a hub ID, waits until just over 0.1 s has accumulated. It then
 * copies its override fog colour, amount and maximum amount into the current game's alternate fog
 * settings, exactly once.
 */
using UnityEngine;

public class PLFogOverride : MonoBehaviour
{
    private float Lifetime;

    private bool setOverride;

    public Color Override_FogColor;

    public float Override_FogAmt;

    public float Override_FogMaxAmt;

    private void Update()
    {
        if (PLEncounterManager.Instance != null && PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().IsGameInitWithHubID())
        {
            this.Lifetime += Time.deltaTime;
            // Lifetime only grows while the hub condition holds. setOverride makes the write
            // one-shot, so later changes to the game's alternate fog are not overwritten again.
            if (!this.setOverride && this.Lifetime > 0.1f && PLNetworkManager.Instance.CurrentGame != null)
            {
                PLNetworkManager.Instance.CurrentGame.Alt_FogColor = this.Override_FogColor;
                PLNetworkManager.Instance.CurrentGame.Alt_FogAmt = this.Override_FogAmt;
                PLNetworkManager.Instance.CurrentGame.Alt_FogMaxAmt = this.Override_FogMaxAmt;
                this.setOverride = true;
            }
        }
    }
}
