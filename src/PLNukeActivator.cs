/*
 * Drives a ship's nuke bay from its NuclearLaunchStage: the mesh is hidden at stage 0, and at
 * stage 2 a red light flashes with load sounds. Two animated switches can be opened by clicking
 * their colliders, and the same index is sent to other clients over RPC. Update finds the bay's
 * room once, shows the mesh only while that room is visible, handles clicks, and then closes or
 * forces open the switches according to the stage and the time since each was opened.
 * SwitchColliders and SwitchAnimations are matched by index.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class PLNukeActivator : MonoBehaviour
{
    private void Start()
    {
        // Keeps the light material so that Update can change its colour each frame.
        this.MeshLightMaterial = this.MainMesh.materials[this.MaterialIndex];
        this.MainMesh.materials[this.MaterialIndex] = this.MeshLightMaterial;
        // Sized for the two switches that SwitchStatus holds.
        this.LastSwitchActivationTime = new float[2];
        this.LastSwitchActivationTime[0] = 0f;
        this.LastSwitchActivationTime[1] = 0f;
        // Adds the bay ambience only when no PLAmbientSFXControl is already present.
        PLAmbientSFXControl plambientSFXControl = NGUITools.AddMissingComponent<PLAmbientSFXControl>(base.gameObject);
        plambientSFXControl.Event = "ship_generic_internal_ambience_weapons_nukebay";
    }

    public bool GetSwitchStatus(int index)
    {
        // An index beyond the two switches reads as closed.
        if (this.SwitchStatus.Length <= index)
        {
            return false;
        }
        return this.SwitchStatus[index];
    }

    public void OpenSwitch(int index)
    {
        // Opening plays the clip forward from its start and records the time for the auto-close
        // delay.
        this.SwitchAnimations[index][this.AnimationName].speed = 1f;
        this.SwitchAnimations[index][this.AnimationName].time = 0f;
        this.SwitchAnimations[index].Play(this.AnimationName);
        this.SwitchStatus[index] = true;
        this.LastSwitchActivationTime[index] = Time.time;
    }

    private void CloseSwitch(int index)
    {
        // Closing plays the same clip backwards from its end.
        this.SwitchAnimations[index][this.AnimationName].speed = -1f;
        this.SwitchAnimations[index][this.AnimationName].time = this.SwitchAnimations[index][this.AnimationName].length;
        this.SwitchAnimations[index].Play(this.AnimationName);
        this.SwitchStatus[index] = false;
    }

    private void Update()
    {
        if (PLNetworkManager.Instance.MyLocalPawn == null || this.MyShipInfo == null)
            return;

        // The room is searched only while none is stored. Among rooms that contain the bay within
        // a margin of 1, the one whose closest box is nearest wins; if none match, the search runs
        // again next frame.
        if (this.MyRoomArea == null)
        {
            PLRoomArea newRoom = null;
            float closestDistance = float.MaxValue;
            foreach (PLRoomArea roomArea in this.MyShipInfo.AllRoomAreas)
            {
                if (roomArea.Contains(this.transform.position, 1f))
                {
                    float distance = (roomArea.GetClosestAABB(this.transform.position).transform.position - this.transform.position).sqrMagnitude;
                    if (distance < closestDistance)
                    {
                        newRoom = roomArea;
                        closestDistance = distance;
                    }
                }
            }
            this.MyRoomArea = newRoom;
        }

        this.MainMesh.enabled = this.MyShipInfo.NuclearLaunchStage != 0 && this.MyRoomArea != null && this.MyRoomArea.IsVisible();

        if (this.MyShipInfo.NuclearLaunchStage == 2)
        {
            if (!this.playedNukeLoadSFX)
            {
                this.playedNukeLoadSFX = true;
                PLMusic.PostEvent("play_ship_generic_internal_weapon_nuke_load", base.gameObject);
                PLMusic.PostEvent("play_ship_generic_internal_weapon_nuke_flashing", base.gameObject);
            }
        }
        else if (this.playedNukeLoadSFX)
        {
            PLMusic.PostEvent("stop_ship_generic_internal_weapon_nuke_flashing", base.gameObject);
            this.playedNukeLoadSFX = false;
        }

        if (this.MeshLightMaterial != null)
        {
            if (this.MyShipInfo.NuclearLaunchStage == 2)
            {
                // |sin(2t)| pulses the red between black and full strength about every 1.57 s.
                this.MeshLightMaterial.SetColor("_Color", Color.red * Mathf.Abs(Mathf.Sin(Time.time * 2f)));
            }
            else
            {
                this.MeshLightMaterial.SetColor("_Color", Color.black);
            }
        }

        int switchIndex = 0;
        if (this.SwitchColliders != null && this.SwitchAnimations != null)
        {
            foreach (Collider collider in this.SwitchColliders)
            {
                // A click counts only within 5 units of the switch, with no tab menu or starmap
                // open; the ray then reaches at most 8 units.
                if (collider != null && Vector3.Distance(PLNetworkManager.Instance.MyLocalPawn.transform.position, collider.transform.position) < 5f && !PLTabMenu.Instance.TabMenuActive && !PLStarmap.Instance.IsActive)
                {
                    RaycastHit raycastHit = default(RaycastHit);
                    Ray ray;
                    if (PLSteamVR_AllPlatforms.XRSettingsenabled)
                    {
                        // XR aims with the controller ray, and the gaze pointer is shown on the
                        // hit point.
                        ray = new Ray(PLTabMenu.Instance.vrInputModule.rayTransform.position, PLTabMenu.Instance.vrInputModule.rayTransform.forward);
                    }
                    else
                    {
                        ray = PLCameraSystem.GetACamera().ScreenPointToRay(PLStandaloneInputModule.Instance.GetUpdatedMousePosition(true));
                    }

                    if (collider.Raycast(ray, out raycastHit, 8f))
                    {
                        if (PLSteamVR_AllPlatforms.XRSettingsenabled)
                        {
                            OVRGazePointer.instance.SetCursorStartDest(Vector3.zero, raycastHit.point, raycastHit.normal);
                            OVRGazePointer.instance.RequestShow();
                        }
                        if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.click))
                        {
                            this.OpenSwitch(switchIndex);
                            // The local client opens the switch itself, and only the other clients
                            // receive the RPC.
                            PLServer.Instance.photonView.RPC("NuclearStage_SwitchOpen", PhotonTargets.Others, new object[]
                            {
                this.MyShipInfo.ShipID,
                switchIndex
                            });
                        }
                    }
                }
                // The index advances for every collider, including null or out-of-range ones, so
                // it stays matched with SwitchAnimations.
                switchIndex++;
            }
            switchIndex = 0;
            foreach (Animation animation in this.SwitchAnimations)
            {
                // After a finished open animation, a switch closes again 5 s after opening while
                // the stage is below 2. From stage 2 on, any closed switch is forced open.
                if (!animation.isPlaying && this.SwitchStatus[switchIndex])
                {
                    if (Time.time - this.LastSwitchActivationTime[switchIndex] > 5f && this.MyShipInfo.NuclearLaunchStage < 2)
                    {
                        this.CloseSwitch(switchIndex);
                    }
                }
                else if (this.MyShipInfo.NuclearLaunchStage >= 2 && !this.SwitchStatus[switchIndex])
                {
                    this.OpenSwitch(switchIndex);
                }
                switchIndex++;
            }
        }
        // Returning to stage 0 closes both switches directly, even when the arrays are unset.
        if (this.MyShipInfo.NuclearLaunchStage == 0)
        {
            if (this.SwitchStatus[0])
            {
                this.CloseSwitch(0);
            }
            if (this.SwitchStatus[1])
            {
                this.CloseSwitch(1);
            }
        }
    }

    public Animation[] SwitchAnimations;

    public Collider[] SwitchColliders;

    public MeshRenderer MainMesh;

    public string AnimationName;

    private bool[] SwitchStatus = new bool[2];

    public PLShipInfo MyShipInfo;

    public Material MeshLightMaterial;

    public int MaterialIndex = 3;

    public float[] LastSwitchActivationTime;

    private bool playedNukeLoadSFX;

    private PLRoomArea MyRoomArea;
}
