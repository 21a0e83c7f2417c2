/*
 * Runs the ship game mode. At startup it builds a sector-space path network in stages, spread over
 * frames and ordered nearest-first from the player ship. Every frame it keeps an interior
 * directional light matched to the exterior one, ends a warp once the player ship arrives, and
 * ticks the encounter manager. It also holds immediate-mode helpers that draw ship status panels
 * and bars. Start launches ControlledStart, which must create the nodes before Build links them.
 * Update caches the player ship's active-scan flag, and the bar helpers read it to replace most
 * bar layers with moving static noise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLGameShip : PLGame {
    /// <summary>
    /// The Spawners entry for classID is cast with `as`, so a null entry or one that is not a
    /// GameObject makes this return null rather than throw.
    /// </summary>
    public override Transform GetSpawnTransformForClass(int classID, PLShipInfo shipInfo) {
        UnityEngine.GameObject gameObject = shipInfo.Spawners[classID] as UnityEngine.GameObject;
        if (gameObject != null) {
            return gameObject.transform;
        }
        return null;
    }
    private void OnDrawGizmos() {
        // Editor gizmo: each static node gets a 2-unit wire sphere colored by neighbor count: 10
        // or more is green, 5 to 9 yellow, 2 to 4 grey, and 0 or 1 black.
        foreach (PathNode pathNode in this.SectorSpacePathNetwork.AllStaticPathNodes) {
            if (pathNode.Neighbors.Count > 9) {
                UnityEngine.Gizmos.color = UnityEngine.Color.green;
            } else if (pathNode.Neighbors.Count > 4) {
                UnityEngine.Gizmos.color = UnityEngine.Color.yellow;
            } else if (pathNode.Neighbors.Count > 1) {
                UnityEngine.Gizmos.color = UnityEngine.Color.grey;
            } else {
                UnityEngine.Gizmos.color = UnityEngine.Color.black;
            }
            UnityEngine.Gizmos.DrawWireSphere(pathNode.Position, 2f);
            // Gizmo color is put back to white after each sphere, so later gizmo drawing does not
            // inherit the last node's color.
            UnityEngine.Gizmos.color = UnityEngine.Color.white;
        }
    }
    protected override void Start() {
        base.Start();
        // Path-network setup runs as a coroutine so the wait and the per-frame spreading in
        // ControlledStart and Build do not block Start.
        base.StartCoroutine(this.ControlledStart());
        if (this.SpaceStarFlare != null) {
            this.SpaceStarFlare.enabled = false;
        }
    }
    private IEnumerator ControlledStart() {
        // The fixed 5-second delay comes before any node work. Build reads the player ship
        // position, so the ship must exist by then if the nearest-first ordering is to centre on
        // it.
        yield return new WaitForSeconds(5f);
        // Yielding on the nested coroutine waits until CreateNodes has fully finished. Build
        // relies on AllStaticPathNodes being complete before it links neighbors.
        yield return base.StartCoroutine(this.SectorSpacePathNetwork.CreateNodes());
        yield return new WaitForEndOfFrame();
        yield return base.StartCoroutine(this.Build());
        yield break;
    }
    /// <summary>
    /// Links every static node to its neighbors, then drops links to nodes whose own neighbors were
    /// never set up. The work is spread across frames with a budget of about 20 units per frame, as
    /// reported by BuildStaticNeighbors.
    /// </summary>
    private IEnumerator Build() {
        List<PathNode> allPathNodes = this.SectorSpacePathNetwork.AllStaticPathNodes;
        int i = 0;
        // Falls back to the world origin when there is no player ship, so the sort still has a
        // fixed reference point.
        UnityEngine.Vector3 buildFromPosition = UnityEngine.Vector3.zero;
        if (PLEncounterManager.Instance.PlayerShip != null) {
            buildFromPosition = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position;
        }
        // Sorts by squared distance, which avoids square roots and keeps the same order. Exactly
        // equal distances are tie-broken by x+y. Example: nodes at (3,4,0) and (4,3,0) are both 25
        // from the origin and have the same x+y of 7, so the comparer returns 0 for them.
        allPathNodes.Sort((PathNode a, PathNode b) => {
            float num = (a.Position - buildFromPosition).sqrMagnitude;
            float num2 = (b.Position - buildFromPosition).sqrMagnitude;
            if (num != num2) {
                return num.CompareTo(num2);
            }
            return (a.Position.x + a.Position.y).CompareTo(b.Position.x + b.Position.y);
        });
        for (int j = 0; j < allPathNodes.Count; j++) {
            PathNode pathNode = allPathNodes[j];
            // The running total `i` is the throttle. For example, returns of 8, 8 and 8 reach 24,
            // which exceeds 20, so the loop yields one frame and resets to 0. A single node worth
            // 21 or more causes a yield right after it.
            i += pathNode.BuildStaticNeighbors(this.SectorSpacePathNetwork);
            if (i > 20) {
                yield return new WaitForEndOfFrame();
                i = 0;
            }
        }
        // Second pass, run only after every node has had its turn to build neighbors. It removes
        // links that point at nodes with HasSetupNeighbors still false.
        for (int k = 0; k < allPathNodes.Count; k++) {
            PathNode pathNode2 = allPathNodes[k];
            for (int l = 0; l < pathNode2.Neighbors.Count; l++) {
                if (!pathNode2.Neighbors[l].HasSetupNeighbors) {
                    pathNode2.Neighbors.RemoveAt(l);
                    // Stepping `l` back compensates for RemoveAt shifting the remaining items down
                    // one place. Without it, the neighbor that follows a removed one would be
                    // skipped.
                    l--;
                }
            }
        }
        yield break;
    }
    public override bool IsOnShip() {
        return true;
    }
    public override void Update() {
        base.Update();
        // Debug-only visualisation. Lines are drawn only when both ends have set up neighbors, so
        // half-built links from an unfinished Build are hidden.
        if (this.DrawSpaceNetwork && this.SectorSpacePathNetwork != null) {
            foreach (PathNode pathNode in this.SectorSpacePathNetwork.AllStaticPathNodes) {
                if (pathNode != null && pathNode.HasSetupNeighbors) {
                    foreach (PathNode pathNode2 in pathNode.Neighbors) {
                        if (pathNode2 != null && pathNode2.HasSetupNeighbors) {
                            UnityEngine.Debug.DrawLine(pathNode.Position, pathNode2.Position);
                        }
                    }
                }
            }
        }
        if (this.DirectionalLight_Interior != null) {
            // The culling mask is overwritten every frame, so changes made to it elsewhere do not
            // persist past the next Update.
            this.DirectionalLight_Interior.cullingMask = -4726786;
            if (PLNetworkManager.Instance.ViewedPawn != null) {
                // The pawn's ship takes priority. When the pawn is on no ship, the rotation
                // reference comes from its current TLI's BSO. With no viewed pawn at all, it falls
                // back to the player ship's exterior.
                PLShipInfo currentShip = PLNetworkManager.Instance.ViewedPawn.CurrentShip;
                if (currentShip == null) {
                    if (PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI != null && PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI.MyBSO != null) {
                        // Multiplying the inverse of the reference rotation by the exterior
                        // light's rotation gives the light's rotation relative to that object. The
                        // interior light therefore strikes the interior at the same angle the sun
                        // strikes the exterior.
                        this.DirectionalLight_Interior.transform.rotation = UnityEngine.Quaternion.Inverse(PLNetworkManager.Instance.ViewedPawn.MyCurrentTLI.MyBSO.transform.rotation) * this.DirectionalLight_Exterior.transform.rotation;
                    }
                } else {
                    this.DirectionalLight_Interior.transform.rotation = UnityEngine.Quaternion.Inverse(currentShip.Exterior.transform.rotation) * this.DirectionalLight_Exterior.transform.rotation;
                }
            } else if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.Exterior != null) {
                this.DirectionalLight_Interior.transform.rotation = UnityEngine.Quaternion.Inverse(PLEncounterManager.Instance.PlayerShip.Exterior.transform.rotation) * this.DirectionalLight_Exterior.transform.rotation;
            }
        }
        if (this.DirectionalLight_Exterior != null) {
            // Keeps the exterior light 6500 units behind the first main camera, along the light's
            // own forward axis, so it follows the camera. Assumes the current camera subsystem has
            // at least one main camera.
            UnityEngine.Vector3 vector = PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position - this.DirectionalLight_Exterior.transform.forward * 6500f;
            this.DirectionalLight_Exterior.transform.position = vector;
            this.DirectionalLight_Exterior.cullingMask = -4204801;
        }
        if (PLEncounterManager.Instance.PlayerShip != null) {
            // Cached once per frame for the OnGUI bar drawers. When there is no player ship, the
            // previous value is kept.
            this.PlayerShipActiveScanInProgress = PLEncounterManager.Instance.PlayerShip.IsActiveScanInProgress();
        }
        // A warp ends only after travel has reached 100% and more than 4 seconds have been spent
        // in warp. Both conditions must hold.
        if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.InWarp && PLEncounterManager.Instance.PlayerShip.WarpTravelPercent >= 1f && PLEncounterManager.Instance.PlayerShip.TimeInWarp > 4f) {
            if (PLServer.Instance != null) {
                // The hub ID is set from WarpTargetID before SetInWarp(false), while the target is
                // still that of the warp just finished.
                PLServer.Instance.SetCurrentHubID(PLEncounterManager.Instance.PlayerShip.WarpTargetID);
            }
            PLEncounterManager.Instance.PlayerShip.WarpChargeStage = EWarpChargeStage.E_WCS_COLD_START;
            PLEncounterManager.Instance.PlayerShip.SetInWarp(false);
        }
        if (this.DirectionalLight_Exterior != null) {
            this.DirectionalLight_Exterior.shadowBias = 0.2f;
            this.DirectionalLight_Exterior.enabled = true;
            // Recomputed from the stored original intensity each frame, not from the current one,
            // so scaling by InteriorLightAlpha never builds up over frames.
            this.DirectionalLight_Exterior.intensity = this.DirectionalLight_Exterior_OriginalIntensity * this.InteriorLightAlpha;
        }
        if (this.DirectionalLight_Interior != null && this.DirectionalLight_Exterior != null) {
            // This runs after the exterior intensity is set above, so the interior light copies
            // the current frame's value, not the previous frame's.
            this.DirectionalLight_Interior.color = this.DirectionalLight_Exterior.color;
            this.DirectionalLight_Interior.intensity = this.DirectionalLight_Exterior.intensity;
        }
        // The interior light is turned off when the camera mode hides the interior. Otherwise its
        // state depends on the quality option, where level 1 or below also turns it off.
        if (PLCameraSystem.Instance != null && !PLCameraSystem.Instance.CurrentCameraMode.ShouldShowInterior()) {
            if (this.DirectionalLight_Interior != null) {
                this.DirectionalLight_Interior.enabled = false;
            }
        } else if (this.DirectionalLight_Interior != null) {
            this.DirectionalLight_Interior.shadowBias = 0.03f;
            if (PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel") <= 1) {
                this.DirectionalLight_Interior.enabled = false;
            } else {
                if (!this.DirectionalLight_Interior.gameObject.activeSelf) {
                    // Reactivates the light's GameObject, because enabling the component alone
                    // would not light anything while the object is inactive.
                    this.DirectionalLight_Interior.gameObject.SetActive(true);
                }
                this.DirectionalLight_Interior.enabled = true;
            }
        }
        // Ship updates run at the end of every frame, after the warp and scan state above have
        // been read or changed.
        PLEncounterManager.Instance.UpdateShips();
    }
    public override void OnGUI() {
        base.OnGUI();
    }
    /// <summary>
    /// The player ship panel goes at top left. Other ships that are detected by the player ship are
    /// sorted nearest first: the nearest gets a 512x180 panel at the top right, and the rest stack
    /// below it as 300x90 panels, each moving down by its own height.
    /// </summary>
    private void DrawAllShipStatus() {
        if (PLEncounterManager.Instance.PlayerShip != null) {
            this.DrawShipStatus(new Rect(0f, 0f, 512f, 180f), PLEncounterManager.Instance.PlayerShip);
            float num = 0f;
            List<PLShipInfoBase> list = new List<PLShipInfoBase>();
            foreach (PLShipInfoBase plshipInfoBase in PLEncounterManager.Instance.AllShips.Values) {
                if (plshipInfoBase != null && !plshipInfoBase.GetIsPlayerShip() && plshipInfoBase.MySensorObjectShip != null && plshipInfoBase.MySensorObjectShip.IsDetectedBy(PLEncounterManager.Instance.PlayerShip)) {
                    list.Add(plshipInfoBase);
                }
            }
            // The comparer reads the player ship's exterior position on every comparison. It
            // relies on the null check above and on every listed ship having an Exterior.
            list.Sort((PLShipInfoBase p1, PLShipInfoBase p2) => {
                float num2 = (PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - p1.Exterior.transform.position).sqrMagnitude;
                float num3 = (PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - p2.Exterior.transform.position).sqrMagnitude;
                return num2.CompareTo(num3);
            });
            if (PLEncounterManager.Instance.GetCPEI() != null && list.Count > 0) {
                this.DrawEnemyShipStatus(new Rect((float)(Screen.width - 512), num, 512f, 180f), list[0]);
                num += 180f;
                for (int i = 1; i < list.Count; i++) {
                    this.DrawSmallEnemyShipStatus(new Rect((float)(Screen.width - 300), num, 300f, 90f), list[i]);
                    num += 90f;
                }
            }
        }
    }
    private void DrawShipStatus(Rect inRect, PLShipInfoBase inShipInfo) {
        // GUI drawing calls are made only during the Repaint event. A ship with both hull and
        // shields at exactly 0 draws no panel.
        if (inShipInfo != null && inShipInfo.MyStats != null && Event.current.type == EventType.Repaint) {
            if (inShipInfo.MyStats.HullCurrent == 0f && inShipInfo.MyStats.ShieldsCurrent == 0f) {
                return;
            }
            // A negative UV width mirrors the gradient slice horizontally behind the panel.
            Graphics.DrawTexture(inRect, PLGlobal.Instance.GradientSlice, new Rect(0f, 0f, -1f, 1f), 0, 0, 0, 0, new Color(1f, 1f, 1f, 0.34f));
            Rect rect = PLGlobal.Instance.Offset(inRect, new Rect(30f, 18f, 300f, 26f));
            PLGlobal.Instance.guiStyleShipNameLabel.normal.textColor = Color.black;
            // The name is drawn twice in black at shadow offsets 1 and 2, then once in white on
            // top. The shared style's text color is changed before each pass and left white
            // afterwards.
            GUI.Label(PLGlobal.TextShadowRect(rect, 1), inShipInfo.ShipNameValue, PLGlobal.Instance.guiStyleShipNameLabel);
            GUI.Label(PLGlobal.TextShadowRect(rect, 2), inShipInfo.ShipNameValue, PLGlobal.Instance.guiStyleShipNameLabel);
            PLGlobal.Instance.guiStyleShipNameLabel.normal.textColor = Color.white;
            GUI.Label(rect, inShipInfo.ShipNameValue, PLGlobal.Instance.guiStyleShipNameLabel);
            // Shields use a separate color and gradient when inactive, but still show the current
            // and maximum values.
            if (inShipInfo.ShieldIsActive) {
                this.DrawLargeBar(PLGlobal.Instance.Offset(inRect, new Rect(30f, 45f, 300f, 26f)), PLGlobal.Instance.ShieldsColor, PLGlobal.Instance.ShieldGradient, inShipInfo.MyStats.ShieldsCurrent, inShipInfo.MyStats.ShieldsMax, "shields", true);
            } else {
                this.DrawLargeBar(PLGlobal.Instance.Offset(inRect, new Rect(30f, 45f, 300f, 26f)), PLGlobal.Instance.DisabledShieldsColor, PLGlobal.Instance.DisabledGradient, inShipInfo.MyStats.ShieldsCurrent, inShipInfo.MyStats.ShieldsMax, "shields", true);
            }
            this.DrawLargeBar(PLGlobal.Instance.Offset(inRect, new Rect(30f, 75f, 300f, 39f)), PLGlobal.Instance.HullColor, PLGlobal.Instance.HullGradient, inShipInfo.MyStats.HullCurrent, inShipInfo.MyStats.HullMax, "hull", false);
            if (inShipInfo.LifeSupportSystem != null) {
                this.DrawDeltaStat(PLGlobal.Instance.Offset(inRect, new Rect(200f, 130f, 100f, 20f)), "oxygen", inShipInfo.MyStats.OxygenLevel, inShipInfo.LifeSupportSystem.OxygenLevelDeltaSmooth);
            }
            // The first argument is the slot position and the second is the system ID: slot 2
            // shows system 3 and slot 3 shows system 2.
            this.DrawSystemIcon(0, 0, inRect, inShipInfo, 30f);
            this.DrawSystemIcon(1, 1, inRect, inShipInfo, 30f);
            this.DrawSystemIcon(2, 3, inRect, inShipInfo, 30f);
            this.DrawSystemIcon(3, 2, inRect, inShipInfo, 30f);
        }
    }
    /// <summary>
    /// Draws one 32-pixel system icon at x = inX + 32 * offset and y = 120 inside the panel.
    /// Nothing is drawn when the ship has no system with that ID.
    /// </summary>
    private void DrawSystemIcon(int offset, int systemIndex, Rect inRect, PLShipInfoBase inShipInfo, float inX) {
        float num = 32f;
        Color inTint = default(Color);
        PLMainSystem systemFromID = inShipInfo.GetSystemFromID(systemIndex);
        if (systemFromID != null) {
            // A system above 66% health that is not on fire gets a nearly invisible white tint.
            // Otherwise the icon pulses red.
            if (systemFromID.GetHealthRatio() > 0.66f && !systemFromID.IsOnFire()) {
                inTint = new Color(1f, 1f, 1f, 0.05f);
            } else {
                // Time.time*2 % 1 is a sawtooth that repeats twice a second, and cubing it makes
                // the alpha rise slowly and then jump. Example: at 0.25 s the phase is 0.5, cubed
                // gives 0.125, so alpha = 0.25 + 0.5*0.125 = 0.3125.
                inTint = Color.Lerp(new Color(1f, 0f, 0f, 0.25f), new Color(1f, 0f, 0f, 0.75f), Mathf.Pow(Time.time * 2f % 1f, 3f));
            }
            Graphics.DrawTexture(PLGlobal.Instance.Offset(inRect, new Rect(inX + num * (float)offset, 120f, num, num)), PLGlobal.Instance.SystemIcon[systemIndex], new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, inTint);
        }
    }
    private void DrawEnemyShipStatus(Rect inRect, PLShipInfoBase inShipInfo) {
    }
    private void DrawSmallEnemyShipStatus(Rect inRect, PLShipInfoBase inShipInfo) {
    }
    private void DrawDeltaStat(Rect inRect, string inName, float inAmt, float inDelta) {
        Rect rect = new Rect(inRect.x, inRect.y, inRect.width, inRect.height);
        Rect rect2 = new Rect(inRect.x + 65f, inRect.y, inRect.width, inRect.height);
        PLGlobal.Instance.guiStyleShipStatusLabelSmall.normal.textColor = Color.black;
        GUI.Label(PLGlobal.TextShadowRect(rect, 1), inName, PLGlobal.Instance.guiStyleShipStatusLabelSmall);
        PLGlobal.Instance.guiStyleShipStatusLabelSmall.normal.textColor = Color.gray;
        GUI.Label(rect, inName, PLGlobal.Instance.guiStyleShipStatusLabelSmall);
        // The delta is multiplied by 10000 before display. Example: 0.00005 becomes 0.5, which
        // shows as "+0.5" in green. Anything strictly between -0.1 and 0.1 shows grey with no
        // sign.
        float num = inDelta * 10000f;
        string text = Mathf.Abs(num).ToString("0.0");
        // Two strings are built. `text` is plain and is used for the black shadow pass. `text2`
        // wraps the same number in rich-text color tags and is used for the visible label, so the
        // shadow never carries color tags.
        string text2 = text;
        if (num >= 0.1f) {
            text2 = " <color=green>+" + text + "</color>";
            text = " +" + text;
        } else if (num <= -0.1f) {
            text2 = " <color=red>-" + text + "</color>";
            text = " -" + text;
        } else {
            text2 = " <color=grey> " + text + "</color>";
            text = "  " + text;
        }
        PLGlobal.Instance.guiStyleShipStatusLabelSmallBold.normal.textColor = Color.black;
        // The amount is shown as a whole percentage. Example: 0.873 is shown as "87%".
        GUI.Label(PLGlobal.TextShadowRect(rect2, 1), (inAmt * 100f).ToString("0") + "% " + text, PLGlobal.Instance.guiStyleShipStatusLabelSmallBold);
        PLGlobal.Instance.guiStyleShipStatusLabelSmallBold.normal.textColor = Color.white;
        GUI.Label(rect2, (inAmt * 100f).ToString("0") + "% " + text2, PLGlobal.Instance.guiStyleShipStatusLabelSmallBold);
    }
    private Rect ShrinkRectByPixels(Rect inRect, int inPixels) {
        // Insets every side by inPixels, so width and height each shrink by twice that amount.
        // Example: 300x26 shrunk by 4 gives 292x18, offset by 4,4. A rect thinner than twice the
        // inset gets a negative size.
        return new Rect(inRect.x + (float)inPixels, inRect.y + (float)inPixels, inRect.width - (float)(inPixels * 2), inRect.height - (float)(inPixels * 2));
    }
    /// <summary>
    /// Draws in layers: an outer frame in inColor, a black layer inset 2 pixels, a dark fill at 10%
    /// of inColor inset 4 pixels, and then a gradient filled left to right by the current/max
    /// ratio.
    /// </summary>
    private void DrawLargeBar(Rect inRect, Color inColor, Texture2D inGradientTexture, float inCurrent, float inMax, string inName, bool isShields = false) {
        Color inTint = new Color(inColor.r * 0.1f, inColor.g * 0.1f, inColor.b * 0.1f);
        // The ratio is computed before the zero check but is only used after it, so a zero maximum
        // returns before any NaN or infinity reaches the drawing code.
        float num = Mathf.Clamp01(inCurrent / inMax);
        if (inMax == 0f) {
            return;
        }
        if (Event.current.type == EventType.Repaint) {
            float width = inRect.width / 32f;
            float height = inRect.height / 32f;
            // One random offset per call is shared by the static layers. A new value every repaint
            // makes the noise flicker, and the UV span of width/32 repeats the texture once per 32
            // pixels of rect.
            Vector2 insideUnitCircle = UnityEngine.Random.insideUnitCircle;
            Color inTint2 = Color.white;
            // Shield bars ignore the scan flag and always draw normally. Other bars turn to static
            // during an active scan.
            if (!this.PlayerShipActiveScanInProgress || isShields) {
                Graphics.DrawTexture(inRect, PLGlobal.Instance.WhitePixel, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, inColor);
            } else {
                // In static mode the middle layer is tinted opaque black rather than drawn as a
                // plain black pixel.
                inTint2 = new Color(0f, 0f, 0f, 1f);
                Graphics.DrawTexture(inRect, PLGlobal.Instance.Static32, new Rect(insideUnitCircle.x * 198.223f, insideUnitCircle.y * -198.223f, width, height), 0, 0, 0, 0, inColor);
            }
            if (!this.PlayerShipActiveScanInProgress || isShields) {
                Graphics.DrawTexture(this.ShrinkRectByPixels(inRect, 2), PLGlobal.Instance.BlackPixel, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, inTint2);
            } else {
                Graphics.DrawTexture(this.ShrinkRectByPixels(inRect, 2), PLGlobal.Instance.Static32, new Rect(insideUnitCircle.x * 198.223f, insideUnitCircle.y * -198.223f, width, height), 0, 0, 0, 0, inTint2);
            }
            Rect rect = this.ShrinkRectByPixels(inRect, 4);
            if (!this.PlayerShipActiveScanInProgress || isShields) {
                Graphics.DrawTexture(rect, PLGlobal.Instance.WhitePixel, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, inTint);
            } else {
                Graphics.DrawTexture(rect, PLGlobal.Instance.Static32, new Rect(insideUnitCircle.x * -198.223f, insideUnitCircle.y * 198.223f, width, height), 0, 0, 0, 0, inTint);
            }
            if (!this.PlayerShipActiveScanInProgress || isShields) {
                Rect inRect2 = rect;
                // Example: current 450 with max 600 gives a ratio of 0.75. The inner width of 292
                // becomes a 219-pixel fill anchored at the left edge.
                inRect2.width *= num;
                Graphics.DrawTexture(inRect2, inGradientTexture, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, Color.white);
                // The current-value label is drawn only when the bar is not showing static. The "
                // / max" label and the bar name are always drawn.
                float inHeight = PLGlobal.Instance.guiStyleShipStatusLabelBold.CalcHeight(new GUIContent(inCurrent.ToString("0")), 70f);
                Rect inRect3 = new Rect(inRect.x + 10f, inRect.y + inRect.height * 0.5f, 70f, inHeight);
                PLGlobal.Instance.guiStyleShipStatusLabelBold.normal.textColor = inColor;
                GUI.Label(PLGlobal.TextShadowRect(inRect3, 1), inCurrent.ToString("0"), PLGlobal.Instance.guiStyleShipStatusLabelBold);
                PLGlobal.Instance.guiStyleShipStatusLabelBold.normal.textColor = Color.Lerp(Color.black, inColor, 0.5f);
                GUI.Label(inRect3, inCurrent.ToString("0"), PLGlobal.Instance.guiStyleShipStatusLabelBold);
            }
            float inHeight2 = PLGlobal.Instance.guiStyleShipStatusLabel.CalcHeight(new GUIContent(" / " + inMax.ToString("0")), 70f);
            Rect inRect4 = new Rect(inRect.x + 50f, inRect.y + inRect.height * 0.5f, 70f, inHeight2);
            PLGlobal.Instance.guiStyleShipStatusLabel.normal.textColor = inColor;
            GUI.Label(PLGlobal.TextShadowRect(inRect4, 1), " / " + inMax.ToString("0"), PLGlobal.Instance.guiStyleShipStatusLabel);
            PLGlobal.Instance.guiStyleShipStatusLabel.normal.textColor = Color.Lerp(Color.black, inColor, 0.5f);
            GUI.Label(inRect4, " / " + inMax.ToString("0"), PLGlobal.Instance.guiStyleShipStatusLabel);
            PLGlobal.Instance.guiStyleShipStatusLabelSmall.normal.textColor = Color.Lerp(Color.black, inColor, 0.5f);
            Vector2 vector = PLGlobal.Instance.guiStyleShipStatusLabelSmall.CalcSize(new GUIContent(inName));
            // The name sits 8 pixels in from the bottom-right corner and is positioned using its
            // measured size.
            GUI.Label(new Rect(inRect.xMax - 8f - vector.x, inRect.yMax - 8f, vector.x, vector.y), inName, PLGlobal.Instance.guiStyleShipStatusLabelSmall);
        }
    }
    /// <summary>
    /// Mirror of DrawLargeBar. The fill is anchored at the right edge and the labels are
    /// right-aligned. Unlike DrawLargeBar it has no shields exception, so any active scan turns it
    /// to static.
    /// </summary>
    private void DrawReverseLargeBar(Rect inRect, Color inColor, Texture2D inGradientTexture, float inCurrent, float inMax, string inName) {
        Color inTint = new Color(inColor.r * 0.1f, inColor.g * 0.1f, inColor.b * 0.1f);
        float num = Mathf.Clamp01(inCurrent / inMax);
        if (inMax == 0f) {
            return;
        }
        if (Event.current.type == EventType.Repaint) {
            float width = inRect.width / 32f;
            float height = inRect.height / 32f;
            Vector2 insideUnitCircle = UnityEngine.Random.insideUnitCircle;
            Color inTint2 = Color.white;
            if (!this.PlayerShipActiveScanInProgress) {
                Graphics.DrawTexture(inRect, PLGlobal.Instance.WhitePixel, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, inColor);
            } else {
                inTint2 = new Color(0f, 0f, 0f, 1f);
                Graphics.DrawTexture(inRect, PLGlobal.Instance.Static32, new Rect(insideUnitCircle.x * 198.223f, insideUnitCircle.y * -198.223f, width, height), 0, 0, 0, 0, inColor);
            }
            if (!this.PlayerShipActiveScanInProgress) {
                Graphics.DrawTexture(this.ShrinkRectByPixels(inRect, 2), PLGlobal.Instance.BlackPixel, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, inTint2);
            } else {
                Graphics.DrawTexture(this.ShrinkRectByPixels(inRect, 2), PLGlobal.Instance.Static32, new Rect(insideUnitCircle.x * 198.223f, insideUnitCircle.y * -198.223f, width, height), 0, 0, 0, 0, inTint2);
            }
            Rect rect = this.ShrinkRectByPixels(inRect, 4);
            if (!this.PlayerShipActiveScanInProgress) {
                Graphics.DrawTexture(rect, PLGlobal.Instance.WhitePixel, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, inTint);
            } else {
                Graphics.DrawTexture(rect, PLGlobal.Instance.Static32, new Rect(insideUnitCircle.x * -198.223f, insideUnitCircle.y * 198.223f, width, height), 0, 0, 0, 0, inTint);
            }
            if (!this.PlayerShipActiveScanInProgress) {
                Rect inRect2 = rect;
                // Moves the fill's left edge so its right edge stays at xMax-4. Example: x=0 and
                // width 300 give an inner width of 292, and a ratio of 0.5 gives x = lerp(296, 4,
                // 0.5) = 150 and a width of 146, ending at 296.
                inRect2.x = Mathf.Lerp(inRect.xMax - 4f, inRect.x + 4f, num);
                inRect2.width *= num;
                // The negative UV width mirrors the gradient so it runs right to left, matching
                // the right-anchored fill.
                Graphics.DrawTexture(inRect2, inGradientTexture, new Rect(0f, 0f, -1f, 1f), 0, 0, 0, 0, Color.white);
                Vector2 vector = PLGlobal.Instance.guiStyleShipStatusLabelBold.CalcSize(new GUIContent(inCurrent.ToString("0")));
                // The current value is placed left of a 70-pixel gap from the right edge, based on
                // the text's measured width.
                Rect inRect3 = new Rect(inRect.x + inRect.width - 70f - vector.x, inRect.y + inRect.height * 0.5f, 70f, vector.y);
                PLGlobal.Instance.guiStyleShipStatusLabelBold.normal.textColor = inColor;
                GUI.Label(PLGlobal.TextShadowRect(inRect3, 1), inCurrent.ToString("0"), PLGlobal.Instance.guiStyleShipStatusLabelBold);
                PLGlobal.Instance.guiStyleShipStatusLabelBold.normal.textColor = Color.Lerp(Color.black, inColor, 0.5f);
                GUI.Label(inRect3, inCurrent.ToString("0"), PLGlobal.Instance.guiStyleShipStatusLabelBold);
            }
            Vector2 vector2 = PLGlobal.Instance.guiStyleShipStatusLabel.CalcSize(new GUIContent(" / " + inMax.ToString("0")));
            Rect inRect4 = new Rect(inRect.x + inRect.width - 10f - vector2.x, inRect.y + inRect.height * 0.5f, 70f, vector2.y);
            PLGlobal.Instance.guiStyleShipStatusLabel.normal.textColor = inColor;
            GUI.Label(PLGlobal.TextShadowRect(inRect4, 1), " / " + inMax.ToString("0"), PLGlobal.Instance.guiStyleShipStatusLabel);
            PLGlobal.Instance.guiStyleShipStatusLabel.normal.textColor = Color.Lerp(Color.black, inColor, 0.5f);
            GUI.Label(inRect4, " / " + inMax.ToString("0"), PLGlobal.Instance.guiStyleShipStatusLabel);
            PLGlobal.Instance.guiStyleShipStatusLabelSmall.normal.textColor = Color.Lerp(Color.black, inColor, 0.5f);
            Vector2 vector3 = PLGlobal.Instance.guiStyleShipStatusLabelSmall.CalcSize(new GUIContent(inName));
            GUI.Label(new Rect(inRect.x + 8f, inRect.yMax - 8f, vector3.x, vector3.y), inName, PLGlobal.Instance.guiStyleShipStatusLabelSmall);
        }
    }
    /// <summary>
    /// A smaller version of the reverse bar with 1- and 2-pixel insets and no text labels. The fill
    /// is likewise anchored 2 pixels in from the right edge.
    /// </summary>
    private void DrawReverseSmallBar(Rect inRect, Color inColor, Texture2D inGradientTexture, float inCurrent, float inMax, string inName) {
        Color inTint = new Color(inColor.r * 0.1f, inColor.g * 0.1f, inColor.b * 0.1f);
        float num = Mathf.Clamp01(inCurrent / inMax);
        if (inMax == 0f) {
            return;
        }
        if (Event.current.type == EventType.Repaint) {
            float width = inRect.width / 32f;
            float height = inRect.height / 32f;
            Vector2 insideUnitCircle = UnityEngine.Random.insideUnitCircle;
            Color inTint2 = Color.white;
            if (!this.PlayerShipActiveScanInProgress) {
                Graphics.DrawTexture(inRect, PLGlobal.Instance.WhitePixel, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, inColor);
            } else {
                inTint2 = new Color(0f, 0f, 0f, 1f);
                Graphics.DrawTexture(inRect, PLGlobal.Instance.Static32, new Rect(insideUnitCircle.x * 198.223f, insideUnitCircle.y * -198.223f, width, height), 0, 0, 0, 0, inColor);
            }
            if (!this.PlayerShipActiveScanInProgress) {
                Graphics.DrawTexture(this.ShrinkRectByPixels(inRect, 1), PLGlobal.Instance.BlackPixel, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, inTint2);
            } else {
                Graphics.DrawTexture(this.ShrinkRectByPixels(inRect, 1), PLGlobal.Instance.Static32, new Rect(insideUnitCircle.x * 198.223f, insideUnitCircle.y * -198.223f, width, height), 0, 0, 0, 0, inTint2);
            }
            Rect rect = this.ShrinkRectByPixels(inRect, 2);
            if (!this.PlayerShipActiveScanInProgress) {
                Graphics.DrawTexture(rect, PLGlobal.Instance.WhitePixel, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, inTint);
            } else {
                Graphics.DrawTexture(rect, PLGlobal.Instance.Static32, new Rect(insideUnitCircle.x * -198.223f, insideUnitCircle.y * 198.223f, width, height), 0, 0, 0, 0, inTint);
            }
            if (!this.PlayerShipActiveScanInProgress) {
                Rect inRect2 = rect;
                inRect2.x = Mathf.Lerp(inRect.xMax - 2f, inRect.x + 2f, num);
                inRect2.width *= num;
                Graphics.DrawTexture(inRect2, inGradientTexture, new Rect(0f, 0f, -1f, 1f), 0, 0, 0, 0, Color.white);
            }
        }
    }
    /// <summary>
    /// Built by ControlledStart and Build, drawn by OnDrawGizmos and Update. Its static node list
    /// is reordered in place by Build's sort.
    /// </summary>
    public PathNetwork SectorSpacePathNetwork = new PathNetwork();
    public GUIStyle ShipNameStyle;
    public GUIStyle HealthBoxStyle;
    public Light DirectionalLight_Interior;
    public List<PLSensorObject> ManualSensorObjects;
    private int LoadedHubID = -1;
    /// <summary>
    /// Written in Update from the player ship, and read by the bar drawers to choose between normal
    /// layers and static noise.
    /// </summary>
    private bool PlayerShipActiveScanInProgress;
    /// <summary>
    /// Turns on per-frame debug lines between linked path nodes in Update.
    /// </summary>
    public bool DrawSpaceNetwork;
}
