// The ship's research locker, in person: a crewman opens it by the use key beside it (the tab menu's container menu),
// clicks a research material across into it and closes it by the key; the atomizer's button turns what it holds into
// the crew's research materials. The use key away from it opens nothing.
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    public class LockerTests
    {
        static PLPlayer Me => PLNetworkManager.Instance.LocalPlayer;
        static PLPawn MyPawn => PLNetworkManager.Instance.MyLocalPawn;
        static PLTabMenu Tab => PLTabMenu.Instance;
        static PLPawnInventoryBase Locker => PLServer.Instance.ResearchLockerInventory;
        static PLShipInfo Ship => (PLShipInfo)PLEncounterManager.Instance.PlayerShip;

        // A new crew with a keyboard to play with.
        static Keyboard StartCrew()
        {
            BootReturning();
            var keyboard = new Keyboard();
            InputState.AddDevice(keyboard);
            OfflineGameTests.StartNewCrew("Endeavour");
            return keyboard;
        }

        // The crewman walks out of the screens' ring by its opening aft, round to port and fore to the research locker.
        static void WalkToTheLocker()
        {
            var interior = Ship.InteriorStatic.transform;
            foreach (var (x, z, near) in new[] { (0f, -3.2f, 0.5f), (-5.5f, -5f, 0.5f), (-6f, 10.8f, 0.4f) })
            {
                var place = interior.TransformPoint(new Vector3(x, 0f, z));
                for (int i = 0; i < 720 && !InPersonTests.TurnTowards(place); i++) Frames(1);
                InputState.SetValue(Mouse.current.delta.x, 0f);
                InputState.Press(KeyCode.W);
                Until(() => Vector3.ProjectOnPlane(place - MyPawn.transform.position, Vector3.up).magnitude < near, "the crewman near " + place);
                InputState.Release(KeyCode.W);
                Frames(3);
            }
        }

        [Fact]
        public void AMaterialPutInTheResearchLockerIsAtomizedIntoTheCrewsResearchMaterials()
        {
            var keyboard = StartCrew();
            ScreenTests.PowerUp();
            // The research material, as a lab pickup's handler puts it in his inventory (PLPlayer.AttemptToPickupObjectAtID):
            // no pickup of one lies aboard the Player's ships yet.
            Me.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, (int)EPawnItemType.E_RESEARCH_MAT, (int)EResearchMaterialType.SYLVASSI_STEMS, 0);
            var material = (PLPawnItem_ResearchMaterial)Me.MyInventory.AllItems.Single(i => i.PawnItemType == EPawnItemType.E_RESEARCH_MAT);
            int[] before = PLServer.Instance.ResearchMaterials.Select(m => (int)m).ToArray();

            WalkToTheLocker();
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
            Press(keyboard[Key.E]);
            Assert.Null(Tab.TargetContainer);
            Assert.False(Tab.ContainerMenu.activeSelf);

            // The atomizer's button, shown while the locker holds something, turns its contents into research materials.
            var atomize = Ship.worldUiCanvas.GetComponentsInChildren<Button>().Single(b => b.name == "ResearchProcessLockerButton");
            Click(atomize);
            Until(() => Locker.AllItems.Count == 0, "the locker emptied");
            Assert.Equal(before.Zip(material.ResearchResult, (a, b) => a + b), PLServer.Instance.ResearchMaterials.Select(m => (int)m));
        }

        [Fact]
        public void TheUseKeyAwayFromTheResearchLockerOpensNothing()
        {
            var keyboard = StartCrew();
            Frames(3);
            Press(keyboard[Key.E]);
            Assert.Null(Tab.TargetContainer);
            Assert.False(Tab.ContainerMenu.activeSelf);
        }
    }
}
