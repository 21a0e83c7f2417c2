/*
 * Runs a post-warp whiteout: after the warp ends, extra exposure climbs toward 12, and about two
 * seconds later every player is moved to sub hub 9001. From then on the exposure falls back toward
 * 0, the fog turns bright white and the camera culling masks are replaced. Both booleans are only
 * ever set to true here, so the state moves forward from before-warp to after-warp to
 * after-whiteout.
 */
using System.Collections;
using UnityEngine;

public class PLWhiteoutEncounter : PLPersistantEncounterInstance {
    private bool playerInSectorAfterWarp;

    private bool playerInSectorAfterWhiteout;

    private float ExposureBoost;

    public PLWhiteoutEncounter(PLEncounter inEncounter, int inScenarioID)
        : base(inEncounter, inScenarioID) {
        LevelID = 38;
    }

    public override void Update() {
        base.Update();
        if (!PlayerInEncounter) {
            return;
        }

        if (playerInSectorAfterWarp) {
            if (!playerInSectorAfterWhiteout) {
                // Lerping by deltaTime approaches the target exponentially; at 60 fps the boost
                // goes from 0 to about 10.4 over the two-second delay.
                ExposureBoost = Mathf.Lerp(ExposureBoost, 12f, Time.deltaTime * 1f);
            }
            else {
                ExposureBoost = Mathf.Lerp(ExposureBoost, 0f, Time.deltaTime * 1f);
            }
        }
        else {
            // Held at zero until a warp ends, so the climb starts from 0.
            ExposureBoost = 0f;
        }
    }

    public override bool ShouldOverrideExposureBoost() {
        return playerInSectorAfterWarp;
    }

    /// <summary>
    /// Sums the viewed pawn's lerped boost, when there is a pawn, with this encounter's boost.
    /// </summary>
    public override float OverrideExposureBoost() {
        float num = 0f;
        if (PLNetworkManager.Instance.ViewedPawn != null) {
            num += PLNetworkManager.Instance.ViewedPawn.LerpedExposureBoost;
        }

        num += ExposureBoost;
        return num;
    }

    public override void OnEndWarp() {
        base.OnEndWarp();
        playerInSectorAfterWarp = true;
        PLNetworkManager.Instance.StartCoroutine(DelayedEnterSector());
    }

    private IEnumerator DelayedEnterSector() {
        // The flag that switches fog and culling flips one frame after the players are relocated.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(2f);
        foreach (PLPlayer allPlayer in PLServer.Instance.AllPlayers) {
            allPlayer.SetSubHubAndTTIID(9001, 0);
        }

        yield return new WaitForEndOfFrame();
        playerInSectorAfterWhiteout = true;
    }

    public override float GetFogAmt(bool isLateFog) {
        if (!playerInSectorAfterWhiteout) {
            return base.GetFogAmt(isLateFog);
        }

        return isLateFog ? 29f : 1f;
    }

    public override float GetFogMaxAmt(bool isLateFog) {
        if (!playerInSectorAfterWhiteout) {
            return base.GetFogMaxAmt(isLateFog);
        }

        return isLateFog ? 0.5f : 1f;
    }

    public override float GetFogMultiplier(bool isLateFog) {
        if (!playerInSectorAfterWhiteout) {
            return base.GetFogMultiplier(isLateFog);
        }

        return 1f;
    }

    public override Color GetFogColor(bool isLateFog) {
        if (!playerInSectorAfterWhiteout) {
            return base.GetFogColor(isLateFog);
        }

        // Scaling gives every component, alpha included, a value of 8, far above the usual 0-1
        // range.
        return Color.white * 8f;
    }

    public override int LocalPawnCameraCullingLayerOverride() {
        return 16786432;
    }

    public override bool ShouldOverrideLocalPawnCameraCullingLayer() {
        return playerInSectorAfterWhiteout;
    }

    public override bool ShouldOverrideMainCameraCullingLayer() {
        return playerInSectorAfterWhiteout;
    }

    public override int MainCameraCullingLayerOverride() {
        return 0;
    }

    public override bool ShouldOverrideShowLateFog() {
        return playerInSectorAfterWhiteout;
    }

    public override bool OverrideShowLateFog() {
        return true;
    }
}
