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
        internal static void Click(string label)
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

        // The sector the crew is in (PLServer.GetCurrentSector caches it across games in one process).
        static PLSectorInfo CurrentSector => PLGlobal.Instance.Galaxy.AllSectorInfos[PLServer.Instance.GetCurrentHubID()];

        static PLMenu TopMenu => PLNetworkManager.Instance.MainMenu.GetTopActiveMenu();

        // A first launch answered the way a player without a server does: the connection fails (go offline), the AI
        // data question is skipped, a region is picked (its connection fails too: offline again), analytics off.
        internal static void ToMainMenuOffline()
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
        internal static void ChooseClass(int classID)
        {
            Assert.True(FramesUntil(() => TopMenu is PLVoiceChatActivationMenu, 1000), "the game did not start");
            Click("DISABLE\nIn-Game Voice Chat");
            PLUIClassSelectionMenu.Instance.SelectClassID(classID);
            Game.Frames(5);
        }

        // The captain's Ready starts the game and the crewman's pawn is spawned.
        internal static void CaptainReady()
        {
            PLUIClassSelectionMenu.Instance.ClickReady();
            Assert.True(FramesUntil(() => PLNetworkManager.Instance.MyLocalPawn != null, 300), "no pawn was spawned");
        }

        // Play: the player types a name, then the play menu opens; Singleplayer opens the new-crew menu offline.
        internal static PLUICreateGameMenu OpenNewCrewMenu()
        {
            PLUIMainMenu.Instance.ClickPlay();
            Game.Frames(5);
            PLUIDynamicBasicMenu.Instance.Visuals.GetComponentInChildren<InputField>().text = "Tester";
            Game.Frames(3);
            Click("Continue");
            Assert.IsType<PLJoinGameMenu>(TopMenu);
            PLUIPlayMenu.Instance.StartSingleplayer();
            Game.Frames(5);
            Assert.IsType<PLCreateGameMenu>(TopMenu);
            return PLUICreateGameMenu.Instance;
        }

        // A new crew of the Intrepid named ship, started from the new-crew menu, with the player as its captain.
        internal static void StartNewCrew(string ship)
        {
            var menu = OpenNewCrewMenu();
            menu.ChooseShip(0);
            menu.ShipNameField.text = ship;
            menu.ClickEngage();
            ChooseClass(0);
            CaptainReady();
        }

        // The escape menu, as the pause key opens it (PLNetworkManager.Update).
        internal static void OpenEscapeMenu()
        {
            PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLPauseMenu());
            Game.Frames(3);
            Assert.True(PLUIEscapeMenu.Instance.Visuals.activeSelf);
        }

        [Fact]
        public void ANewCrewStartsOfflineAboardItsNamedShipAtTheColonialHub()
        {
            Game.Boot();
            ToMainMenuOffline();
            StartNewCrew("Endeavour");

            Assert.True(PhotonNetwork.offlineMode);
            Assert.Equal("Tester's Game", PhotonNetwork.room.name);
            var ship = Assert.IsType<PLIntrepidInfo>(PLEncounterManager.Instance.PlayerShip);
            Assert.Equal("Endeavour", ship.ShipNameValue);
            Assert.Equal(ESectorVisualIndication.COLONIAL_HUB, CurrentSector.VisualIndication);
            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
            Assert.True(PLGlobal.Instance.Galaxy.AllSectorInfos.Count > 1);
            Assert.Same(ship, PLNetworkManager.Instance.MyLocalPawn.CurrentShip);
            Assert.Equal("Endeavour", PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("LastCreatedShipName"));
        }

        [Fact]
        public void TheNewCrewMenuRefusesALockedShipAndAnEmptyShipName()
        {
            Game.Boot();
            ToMainMenuOffline();
            var menu = OpenNewCrewMenu();
            menu.ChooseShip(6);   // the Outrider is earned with 20 levels aligned with the Colonial Union
            Assert.Equal("Ship is locked!", PLTabMenu.Instance.TimedErrorMsg);
            menu.ChooseShip(1);
            menu.ShipNameField.text = "";
            menu.ClickEngage();
            Assert.IsType<PLErrorMessageMenu>(TopMenu);
            Assert.Null(PhotonNetwork.room);
            Assert.True(PLServer.Instance == null);
        }

        [Fact]
        public void StartingACrewOnlineFindsNoServerAndOffersToReconnect()
        {
            Game.Boot();
            ToMainMenuOffline();
            OpenNewCrewMenu();
            PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
            PLUIMainMenu.Instance.ClickPlay();
            PLUIPlayMenu.Instance.StartCrew();
            Assert.False(PhotonNetwork.offlineMode);
            Assert.True(FramesUntil(() => TopMenu is PLPhotonReconnectMenu, 300), "the connection did not fail");
            Assert.False(PhotonNetwork.connected);
            PLUICreateGameMenu.Instance.ClickEngage();
            Assert.Null(PhotonNetwork.room);
            Assert.True(PLServer.Instance == null);
        }

        [Fact]
        public void TheAcademyStartsOfflineWithItsCrewmanAboardTheTrainingShip()
        {
            Game.Boot();
            ToMainMenuOffline();
            PLUIMainMenu.Instance.ClickAcademy();
            Assert.True(FramesUntil(() => TopMenu is PLVoiceChatActivationMenu, 1000), "the academy did not start");
            Click("DISABLE\nIn-Game Voice Chat");
            Game.Frames(50);

            Assert.Equal("The Academy", PhotonNetwork.room.name);
            Assert.Equal(120, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(ESectorVisualIndication.ACADEMY, CurrentSector.VisualIndication);
            // The academy's own crewman is the captain, already started, walking its pawn on the surface.
            Assert.Same(PLAcademy.Instance.Player, PLNetworkManager.Instance.LocalPlayer);
            Assert.Same(PLAcademy.Instance.Pawn, PLNetworkManager.Instance.MyLocalPawn);
            Assert.Equal(0, PLAcademy.Instance.Player.GetClassID());
            Assert.True(PLAcademy.Instance.Player.GetHasStarted());
            Assert.IsType<PLAcademyShipInfo>(PLEncounterManager.Instance.PlayerShip);
            Assert.False(PLEncounterManager.Instance.IsInPreGame);
            Assert.False(PLLoader.Instance.IsWaitingOnNetwork);
            // Its escape menu offers no saving.
            OpenEscapeMenu();
            Assert.Equal("Can't Save (In Academy)", PLUIEscapeMenu.Instance.SaveBtnText.text);
        }

        [Fact]
        public void CombatTrainingStartsOfflineInItsOwnSector()
        {
            Game.Boot();
            ToMainMenuOffline();
            PLUIMainMenu.Instance.ClickCombatTraining();
            Assert.True(FramesUntil(() => TopMenu is PLVoiceChatActivationMenu, 1000), "combat training did not start");
            Click("DISABLE\nIn-Game Voice Chat");
            Game.Frames(50);

            Assert.Equal("Combat Training", PhotonNetwork.room.name);
            Assert.Equal(127, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(ESectorVisualIndication.COMBAT_TRAINING, CurrentSector.VisualIndication);
            Assert.Same(PLAcademy.Instance.Pawn, PLNetworkManager.Instance.MyLocalPawn);
            Assert.False(PLLoader.Instance.IsWaitingOnNetwork);
        }
    }
}
