using System;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class OfflineGameTests
    {
        // Clicks the shown button whose label reads label (a DBM_Button of the dialog on top, shown within a few frames)
        // and runs a few frames.
        static void Click(string label)
        {
            Button button = null;
            FramesUntil(() => (button = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text == label && t.gameObject.activeInHierarchy)
                .Select(t => t.GetComponentInParent<Button>()).FirstOrDefault(b => b != null)) != null, 10);
            Assert.True(button != null, "no button " + label);
            button.onClick.Invoke();
            Game.Frames(5);
        }

        // Runs frames until done holds (at most max); false if it never did.
        static bool FramesUntil(Func<bool> done, int max)
        {
            for (int i = 0; i < max && !done(); i++) Game.Frames(1);
            return done();
        }

        static PLMenu TopMenu => PLNetworkManager.Instance.MainMenu.GetTopActiveMenu();

        // A first launch answered the way a player without a server does: the connection fails (go offline), the AI
        // data question is skipped, a region is picked (its connection fails too: offline again), analytics off.
        static void ToMainMenuOffline()
        {
            Game.Frames(5);
            Click("Go Offline");
            Click("Skip (Not Recommended)");
            Click("Europe");
            Assert.True(FramesUntil(() => TopMenu is PLPhotonReconnectMenu, 300), "the region's connection did not fail");
            Click("Go Offline");
            Click("Continue With Analytics OFF");
            Assert.Null(TopMenu);
            Assert.True(PhotonNetwork.offlineMode);
        }

        // In game, the first questions a crewman answers: no voice chat, then a class (the class button's handler).
        static void ChooseClass(int classID)
        {
            Assert.True(FramesUntil(() => TopMenu is PLVoiceChatActivationMenu, 1000), "the game did not start");
            Click("DISABLE\nIn-Game Voice Chat");
            PLUIClassSelectionMenu.Instance.SelectClassID(classID);
            Game.Frames(5);
        }

        // The captain's Ready starts the game and the crewman's pawn is spawned.
        static void CaptainReady()
        {
            PLUIClassSelectionMenu.Instance.ClickReady();
            Assert.True(FramesUntil(() => PLNetworkManager.Instance.MyLocalPawn != null, 300), "no pawn was spawned");
        }

        [Fact]
        public void TheAcademyStartsOfflineWithTheCrewmanAboardTheAcademyShip()
        {
            Game.Boot();
            ToMainMenuOffline();
            PLUIMainMenu.Instance.ClickAcademy();
            ChooseClass(0);
            CaptainReady();

            Assert.Equal("The Academy", PhotonNetwork.room.name);
            Assert.Equal(120, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(ESectorVisualIndication.ACADEMY, PLServer.GetCurrentSector().VisualIndication);
            Assert.IsType<PLAcademyShipInfo>(PLEncounterManager.Instance.PlayerShip);
            var player = PLNetworkManager.Instance.LocalPlayer;
            Assert.Equal(0, player.GetClassID());
            Assert.True(PLServer.Instance.GameHasStarted);
            Assert.Same(PLEncounterManager.Instance.PlayerShip, PLNetworkManager.Instance.MyLocalPawn.CurrentShip);
            Assert.False(PLEncounterManager.Instance.IsInPreGame);
        }

        [Fact]
        public void CombatTrainingStartsOfflineAboardTheTrainingShip()
        {
            Game.Boot();
            ToMainMenuOffline();
            PLUIMainMenu.Instance.ClickCombatTraining();
            // Only the captain can start the game: a weapons specialist's Ready does nothing while it hasn't started.
            ChooseClass(3);
            Assert.False(PLUIClassSelectionMenu.Instance.ReadyButton.interactable);
            PLUIClassSelectionMenu.Instance.ClickReady();
            Game.Frames(50);
            Assert.False(PLServer.Instance.GameHasStarted);
            PLUIClassSelectionMenu.Instance.SelectClassID(0);
            Game.Frames(5);
            CaptainReady();

            Assert.Equal("Combat Training", PhotonNetwork.room.name);
            Assert.Equal(127, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(ESectorVisualIndication.COMBAT_TRAINING, PLServer.GetCurrentSector().VisualIndication);
            Assert.True(PLServer.Instance.GameHasStarted);
            Assert.Same(PLEncounterManager.Instance.PlayerShip, PLNetworkManager.Instance.MyLocalPawn.CurrentShip);
        }
    }
}
