// The ship's research locker, in person: an Outrider's crewman takes a research material from the lab's pickups, opens
// the locker by the use key beside it (the tab menu's container menu), clicks the material across into it and closes it
// by the key; the atomizer's button turns what it holds into the crew's research materials. The use key away from it
// opens nothing.
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;
using static Tests.OfflineGameTests;

namespace Tests
{
    public class LockerTests
    {
        static PLPlayer Me => PLNetworkManager.Instance.LocalPlayer;
        static PLPawn MyPawn => PLNetworkManager.Instance.MyLocalPawn;
        static PLTabMenu Tab => PLTabMenu.Instance;
        static PLPawnInventoryBase Locker => PLServer.Instance.ResearchLockerInventory;
        static PLShipInfo Ship => (PLShipInfo)PLEncounterManager.Instance.PlayerShip;

        // A keyboard to play with.
        static Keyboard AddKeyboard()
        {
            var keyboard = new Keyboard();
            // Key presses reach the game only through a registered device.
            InputState.AddDevice(keyboard);
            return keyboard;
        }

        // The crewman walks by the places in turn (interior x, z), each until he is within near of it.
        internal static void Walk(params (float x, float z, float near)[] places)
        {
            var interior = Ship.InteriorStatic.transform;
            foreach (var (x, z, near) in places)
            {
                var place = interior.TransformPoint(new Vector3(x, 0f, z));
                // He turns for at most 720 frames and then walks on whichever way he faces.
                for (int i = 0; i < 720 && !InPersonTests.TurnTowards(place); i++) Frames(1);
                // The mouse delta is zeroed so he stops turning while he walks.
                InputState.SetValue(Mouse.current.delta.x, 0f);
                InputState.Press(KeyCode.W);
                // Only the horizontal distance counts, so his height does not keep him from
                // arriving.
                Until(() => Vector3.ProjectOnPlane(place - MyPawn.transform.position, Vector3.up).magnitude < near, "the crewman near " + place);
                InputState.Release(KeyCode.W);
                Frames(3);
            }
        }

        // The ship warps to a neighbouring sector with no ships in it. The jump itself is not played here (TravelTests plays
        // it): the server's calls begin the warp (NetworkBeginWarp, as the jump button does) and skip it once the sector's
        // level has loaded (SkipWarp), as SpecialLevelTests sends its crews.
        static void Warp()
        {
            Until(() => CurrentSector.Neighbors.Count > 0 && !PLServer.Instance.GalaxyPathing_InProgress, "the sectors' neighbours");
            // This throws if no neighbour in warp range is free of ships.
            var goal = CurrentSector.Neighbors.First(n => n.IsThisSectorWithinPlayerWarpRange() && !PLServer.Instance.AllPSIs.Any(p => p.MyCurrentSector == n));
            int jumps = PLNetworkManager.Instance.NumJumps;
            PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, Ship.ShipID, goal.ID, PLServer.Instance.GetEstimatedServerMs(),
                Me.GetPlayerID());
            Until(() => PLNetworkManager.Instance.NumJumps == jumps + 1, "the level of sector " + goal.ID);
            // These frames let the loaded level settle before the warp is skipped.
            Frames(30);
            Ship.photonView.RPC("SkipWarp", PhotonTargets.All);
            Until(() => !Ship.InWarp, "the end of the warp");
        }

        [Fact]
        public void AMaterialPutInTheResearchLockerIsAtomizedIntoTheCrewsResearchMaterials()
        {
            // An Outrider crew (its ship earned by a veteran's progress).
            BootReturning(LevelTests.VeteranProgress);
            var keyboard = AddKeyboard();
            LevelTests.StartCrewOf(6);
            ScreenTests.PowerUp();
            // Each warp the lab gains a material by an even chance (PLOutriderInfo.OnWarp). The random numbers start from
            // the same seed each boot, so the runs go alike; and in ten warps the chance of none is one in a thousand.
            var pickups = ((PLOutriderInfo)Ship).ResearchItemPickups;
            // The loop stops at the first warp that leaves a pickup in the lab, or after ten
            // warps.
            for (int i = 0; i < 10 && pickups.All(p => p.PickedUp); i++)
            {
                Warp();
                Frames(5);
            }
            // This throws if ten warps gave the lab nothing.
            var pickup = pickups.First(p => !p.PickedUp);
            // The pickup has to be listed before the use key can find it.
            Until(() => PLGameStatic.Instance.m_AllPickupObjects.Contains(pickup), "the lab's pickup listed");
            // He walks out of the screens' ring by its opening aft, round to port and fore to the lab's pickup, and takes it.
            var at = Ship.InteriorStatic.transform.InverseTransformPoint(pickup.transform.position);
            Walk((0f, -3.2f, 0.5f), (-5.5f, -5f, 0.5f), (-10f, 6f, 0.5f), (at.x, at.z, 0.8f));
            // The prompt shows that the use key now targets this pickup and nothing nearer.
            Assert.Equal("pick up <" + pickup.GetItemName(false) + ">", PLGlobal.Instance.BottomInfoLabelStringTop);
            Press(keyboard[Key.E]);
            Assert.True(pickup.PickedUp);
            var material = (PLPawnItem_ResearchMaterial)Me.MyInventory.AllItems.Single(i => i.PawnItemType == EPawnItemType.E_RESEARCH_MAT);
            // This snapshot is the baseline for the atomized sum.
            int[] before = PLServer.Instance.ResearchMaterials.Select(m => (int)m).ToArray();

            // He walks to the research locker (by its aft side, clear of it) and opens it.
            Walk((-7f, 9.5f, 0.5f), (-6f, 10.8f, 0.4f));
            Assert.Equal("use <Research Locker>", PLGlobal.Instance.BottomInfoLabelStringTop);
            Press(keyboard[Key.E]);
            Assert.Same(Locker, Tab.TargetContainer);
            Assert.True(Tab.ContainerMenu.activeSelf);
            // He clicks the material on his side of the menu: it moves into the locker.
            var row = Tab.MyInventoryGrid.GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<Text>().text == material.GetItemName(false));
            Click(row);
            Frames(3);
            Assert.Contains(material, Locker.AllItems);
            Assert.DoesNotContain(material, Me.MyInventory.AllItems);
            Assert.Contains(Tab.ContainerGrid.GetComponentsInChildren<Button>(), b => b.GetComponentInChildren<Text>().text == material.GetItemName(false));
            // The same key that opened the locker closes it.
            Press(keyboard[Key.E]);
            Assert.Null(Tab.TargetContainer);
            Assert.False(Tab.ContainerMenu.activeSelf);

            // The atomizer's button, on its panel at the locker (shown with the locker's room) while the locker holds something,
            // turns its contents into research materials.
            var atomize = Ship.worldUiCanvas.GetComponentsInChildren<Button>().Single(b => b.name == "ResearchProcessLockerButton");
            var locker = Ship.ResearchLockerCollider.transform.position;
            Assert.True(Vector3.Distance(atomize.transform.position, locker) < 2f, "the atomizer's button at " + atomize.transform.position + ", the locker at " + locker);
            Assert.True(Ship.ResearchLockerWorldRoot_RoomArea.Contains(locker), "the atomizer shown with " + Ship.ResearchLockerWorldRoot_RoomArea.name);
            Click(atomize);
            Until(() => Locker.AllItems.Count == 0, "the locker emptied");
            // Each research material's count grows by the material's result at the same index. For
            // example, before {2, 0} and result {1, 3} give {3, 3}.
            Assert.Equal(before.Zip(material.ResearchResult, (a, b) => a + b), PLServer.Instance.ResearchMaterials.Select(m => (int)m));
        }

        [Fact]
        public void TheUseKeyAwayFromTheResearchLockerOpensNothing()
        {
            BootReturning();
            var keyboard = AddKeyboard();
            StartNewCrew("Endeavour");
            Frames(3);
            // He walks out of the screens' ring by its opening aft and to starboard of it, clear of the dice table, the
            // captain's chair and the hold, where the key offers nothing.
            Walk((0f, -4.6f, 0.5f), (5.5f, -5f, 0.5f));
            // An empty prompt means the use key has no target here.
            Assert.Equal("", PLGlobal.Instance.BottomInfoLabelStringTop);
            Press(keyboard[Key.E]);
            Assert.Null(Tab.TargetContainer);
            Assert.False(Tab.ContainerMenu.activeSelf);
        }
    }
}
