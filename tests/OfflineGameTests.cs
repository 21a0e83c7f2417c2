using System;
using System.IO;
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

        // The sector the crew is in (PLServer.GetCurrentSector caches it across games in one process).
        static PLSectorInfo CurrentSector => PLGlobal.Instance.Galaxy.AllSectorInfos[PLServer.Instance.GetCurrentHubID()];

        static PLMenu TopMenu => PLNetworkManager.Instance.MainMenu.GetTopActiveMenu();

        // A first launch answered the way a player without a server does: the connection fails (go offline), the AI
        // data question is skipped, a region is picked (its connection fails too: offline again), analytics off, and
        // the voice chat question (15 s after the start) is answered no.
        static void ToMainMenuOffline()
        {
            Game.Frames(5);
            Click("Go Offline");
            Click("Skip (Not Recommended)");
            Click("Europe");
            Assert.True(FramesUntil(() => TopMenu is PLPhotonReconnectMenu, 300), "the region's connection did not fail");
            Click("Go Offline");
            Click("Continue With Analytics OFF");
            Assert.True(FramesUntil(() => TopMenu is PLVoiceChatActivationMenu, 1000), "no voice chat question");
            Click("DISABLE\nIn-Game Voice Chat");
            Assert.Null(TopMenu);
            Assert.True(PhotonNetwork.offlineMode);
        }

        // In game, the crewman picks a class (the class button's handler).
        static void ChooseClass(int classID)
        {
            Assert.True(FramesUntil(() => PLUIClassSelectionMenu.Instance.Visuals.activeSelf && !PLLoader.Instance.IsWaitingOnNetwork, 1000), "the game did not start");
            PLUIClassSelectionMenu.Instance.SelectClassID(classID);
            Game.Frames(5);
        }

        // The captain's Ready starts the game and the crewman's pawn is spawned.
        static void CaptainReady()
        {
            PLUIClassSelectionMenu.Instance.ClickReady();
            Assert.True(FramesUntil(() => PLNetworkManager.Instance.MyLocalPawn != null, 300), "no pawn was spawned");
        }

        // Play: the player types a name, then the play menu opens.
        static void OpenPlayMenu()
        {
            PLUIMainMenu.Instance.ClickPlay();
            Game.Frames(5);
            PLUIDynamicBasicMenu.Instance.Visuals.GetComponentInChildren<InputField>().text = "Tester";
            Game.Frames(3);
            Click("Continue");
            Assert.IsType<PLJoinGameMenu>(TopMenu);
        }

        // Singleplayer in the play menu opens the new-crew menu offline.
        static PLUICreateGameMenu OpenNewCrewMenu()
        {
            OpenPlayMenu();
            PLUIPlayMenu.Instance.StartSingleplayer();
            Game.Frames(5);
            Assert.IsType<PLCreateGameMenu>(TopMenu);
            return PLUICreateGameMenu.Instance;
        }

        // A new crew of the Intrepid named ship, started from the new-crew menu, with the player as its captain.
        static void StartNewCrew(string ship)
        {
            var menu = OpenNewCrewMenu();
            menu.ChooseShip(0);
            menu.ShipNameField.text = ship;
            menu.ClickEngage();
            ChooseClass(0);
            CaptainReady();
        }

        // The escape menu, as the pause key opens it (PLNetworkManager.Update).
        static void OpenEscapeMenu()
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
            OpenPlayMenu();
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
            Assert.True(FramesUntil(() => PLNetworkManager.Instance.MyLocalPawn != null && !PLLoader.Instance.IsWaitingOnNetwork, 1000), "the academy did not start");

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
            Assert.True(FramesUntil(() => PLNetworkManager.Instance.MyLocalPawn != null && !PLLoader.Instance.IsWaitingOnNetwork, 1000), "combat training did not start");

            Assert.Equal("Combat Training", PhotonNetwork.room.name);
            Assert.Equal(127, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(ESectorVisualIndication.COMBAT_TRAINING, CurrentSector.VisualIndication);
            Assert.Same(PLAcademy.Instance.Pawn, PLNetworkManager.Instance.MyLocalPawn);
        }

        // The rows of the load menu's list of saves.
        static Button[] SaveRows() =>
            PLUILoadMenu.Instance.LoadUIGrid.GetComponentsInChildren<Button>().Where(b => b.transform.parent == PLUILoadMenu.Instance.LoadUIGrid).ToArray();

        static string RowLabel(Button row) => row.transform.Find("Text").GetComponent<Text>().text;

        [Fact]
        public void ASavedVoyageIsContinuedFromTheMainMenuWithWhatWasSaved()
        {
            var data = Game.Boot();
            ToMainMenuOffline();
            StartNewCrew("Endeavour");
            PLServer.Instance.CurrentCrewCredits = 1234;
            PLEncounterManager.Instance.PlayerShip.NumberOfFuelCapsules = 7;
            int seed = PLServer.Instance.GalaxySeed, sector = PLServer.Instance.GetCurrentHubID();
            var sectorType = CurrentSector.VisualIndication;

            // Escape menu > Save Game > a name > SAVE writes the save in the data folder.
            OpenEscapeMenu();
            Assert.Equal("Save Game", PLUIEscapeMenu.Instance.SaveBtnText.text);
            PLUIEscapeMenu.Instance.OnClick_Save();
            Game.Frames(5);
            Assert.IsType<PLSaveGameMenu>(TopMenu);
            PLUIDynamicBasicMenu.Instance.Visuals.GetComponentInChildren<InputField>().text = "voyage1";
            Click("SAVE");
            Assert.True(File.Exists(Path.Combine(data, "Saves", "voyage1.plsave")));
            Assert.Null(TopMenu);

            // Escape menu > Disconnect leaves the game for the main menu.
            OpenEscapeMenu();
            PLUIEscapeMenu.Instance.OnClick_Disconnect();
            Assert.True(FramesUntil(Player.Program.MainMenuOpen, 500), "the main menu did not open");
            Assert.Null(PhotonNetwork.room);
            Assert.True(PLEncounterManager.Instance.PlayerShip == null);

            // Load Game lists the save; picking it fills in its names; Engage starts the crew from it.
            PLUIMainMenu.Instance.ClickLoadGame();
            Game.Frames(5);
            Assert.IsType<PLLoadGameMenu>(TopMenu);
            var row = Assert.Single(SaveRows());
            Assert.Equal("voyage1.plsave", RowLabel(row));
            row.onClick.Invoke();
            Game.Frames(5);
            Assert.Equal("Endeavour", PLUILoadMenu.Instance.ShipNameField.text);
            Assert.False(PLUILoadMenu.Instance.OnlinePlay.isOn);
            // Asking to play it online while offline is answered by the offline-mode question; the player stays offline.
            PLUILoadMenu.Instance.OnlinePlay.isOn = true;
            PLUILoadMenu.Instance.ClickEngage();
            Assert.IsType<PLOfflineModeMenu>(TopMenu);
            Click("Continue in offline mode");
            Assert.IsType<PLLoadGameMenu>(TopMenu);
            PLUILoadMenu.Instance.OnlinePlay.isOn = false;
            Game.Frames(60);
            PLUILoadMenu.Instance.ClickEngage();
            ChooseClass(0);
            CaptainReady();

            Assert.True(PhotonNetwork.offlineMode);
            Assert.Equal(1234, (int)PLServer.Instance.CurrentCrewCredits);
            Assert.Equal(seed, (int)PLServer.Instance.GalaxySeed);
            Assert.Equal(sector, PLServer.Instance.GetCurrentHubID());
            Assert.Equal(sectorType, CurrentSector.VisualIndication);
            var ship = Assert.IsType<PLIntrepidInfo>(PLEncounterManager.Instance.PlayerShip);
            Assert.Equal("Endeavour", ship.ShipNameValue);
            Assert.Equal(7, ship.NumberOfFuelCapsules);
        }

        // A save's header as PLSaveGameIO writes it: format version, galaxy format version, time saved, galaxy seed.
        static void WriteSaveHeader(string file, int version)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var w = new BinaryWriter(File.Create(file)))
            {
                w.Write(version);
                w.Write(12);
                w.Write(DateTime.Now.ToBinary());
                w.Write(42);
            }
        }

        [Fact]
        public void TheLoadMenuRefusesAnOutdatedSaveAndATruncatedOne()
        {
            Game.Boot(data =>
            {
                WriteSaveHeader(Path.Combine(data, "Saves", "old.plsave"), 27);
                WriteSaveHeader(Path.Combine(data, "Saves", "cut.plsave"), 60);
            });
            ToMainMenuOffline();
            PLUIMainMenu.Instance.ClickLoadGame();
            Game.Frames(5);
            var rows = SaveRows().ToDictionary(RowLabel);
            Assert.Equal(new[] { "cut.plsave", "old.plsave     (OUTDATED VERSION)" }, rows.Keys.OrderBy(k => k));

            // An outdated format is refused with a message.
            rows["old.plsave     (OUTDATED VERSION)"].onClick.Invoke();
            Game.Frames(5);
            Assert.IsType<PLErrorMessageMenu>(TopMenu);
            Click("Confirm");
            Assert.IsType<PLLoadGameMenu>(TopMenu);

            // A save cut short can't be read to its end: reading it fails and nothing is loaded.
            Assert.Throws<EndOfStreamException>(() => rows["cut.plsave"].onClick.Invoke());
            Game.Frames(5);
            Assert.False(PLUILoadMenu.Instance.GameInfo.activeSelf);
            Assert.Null(PhotonNetwork.room);
        }
    }
}
