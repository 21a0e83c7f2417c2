using System;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    public class OfflineGameTests
    {
        // The sector the crew is in (PLServer.GetCurrentSector caches it across games in one process).
        internal static PLSectorInfo CurrentSector => PLGlobal.Instance.Galaxy.AllSectorInfos[PLServer.Instance.GetCurrentHubID()];

        // In game, the crewman picks a class (the class button's handler).
        internal static void ChooseClass(int classID)
        {
            Until(() => PLUIClassSelectionMenu.Instance.Visuals.activeSelf && !PLLoader.Instance.IsWaitingOnNetwork, "the class menu of the started game");
            PLUIClassSelectionMenu.Instance.SelectClassID(classID);
            Frames(5);
        }

        // The captain's Ready starts the game and the crewman's pawn is spawned.
        internal static void CaptainReady()
        {
            PLUIClassSelectionMenu.Instance.ClickReady();
            Until(() => PLNetworkManager.Instance.MyLocalPawn != null, "the crewman's pawn");
        }

        // Play opens the play menu (the user has a name).
        internal static void OpenPlayMenu()
        {
            PLUIMainMenu.Instance.ClickPlay();
            Frames(5);
            Assert.IsType<PLJoinGameMenu>(Top);
        }

        // Singleplayer in the play menu opens the new-crew menu offline.
        internal static PLUICreateGameMenu OpenNewCrewMenu()
        {
            OpenPlayMenu();
            PLUIPlayMenu.Instance.StartSingleplayer();
            Frames(5);
            Assert.IsType<PLCreateGameMenu>(Top);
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
            Menu.AddActiveMenu(new PLPauseMenu());
            Frames(3);
            Assert.True(PLUIEscapeMenu.Instance.Visuals.activeSelf);
        }

        [Fact]
        public void ANewCrewStartsOfflineAboardItsNamedShipAtTheColonialHub()
        {
            BootReturning();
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
            BootReturning();
            var menu = OpenNewCrewMenu();
            menu.ChooseShip(6);   // the Outrider is earned with 20 levels aligned with the Colonial Union
            Assert.Equal("Ship is locked!", PLTabMenu.Instance.TimedErrorMsg);
            menu.ChooseShip(1);
            menu.ShipNameField.text = "";
            menu.ClickEngage();
            Assert.IsType<PLErrorMessageMenu>(Top);
            Assert.Null(PhotonNetwork.room);
            Assert.True(PLServer.Instance == null);
        }

        [Fact]
        public void StartingACrewOnlineFindsNoServerAndOffersToReconnect()
        {
            BootReturning();
            OpenPlayMenu();
            PLUIPlayMenu.Instance.StartCrew();
            Assert.False(PhotonNetwork.offlineMode);
            Until(() => Top is PLPhotonReconnectMenu, "the failed connection's question");
            Assert.False(PhotonNetwork.connected);
            PLUICreateGameMenu.Instance.ClickEngage();
            Assert.Null(PhotonNetwork.room);
            Assert.True(PLServer.Instance == null);
        }

        [Fact]
        public void TheAcademyStartsOfflineWithItsCrewmanAboardTheTrainingShip()
        {
            BootReturning();
            PLUIMainMenu.Instance.ClickAcademy();
            Until(() => PLNetworkManager.Instance.MyLocalPawn != null && !PLLoader.Instance.IsWaitingOnNetwork, "the academy's start");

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
            BootReturning();
            PLUIMainMenu.Instance.ClickCombatTraining();
            Until(() => PLNetworkManager.Instance.MyLocalPawn != null && !PLLoader.Instance.IsWaitingOnNetwork, "combat training's start");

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
            var data = BootReturning();
            StartNewCrew("Endeavour");
            PLServer.Instance.CurrentCrewCredits = 1234;
            PLEncounterManager.Instance.PlayerShip.NumberOfFuelCapsules = 7;
            int seed = PLServer.Instance.GalaxySeed, sector = PLServer.Instance.GetCurrentHubID();
            var sectorType = CurrentSector.VisualIndication;

            // Escape menu > Save Game > a name > SAVE writes the save in the data folder.
            OpenEscapeMenu();
            Assert.Equal("Save Game", PLUIEscapeMenu.Instance.SaveBtnText.text);
            PLUIEscapeMenu.Instance.OnClick_Save();
            Frames(5);
            Assert.IsType<PLSaveGameMenu>(Top);
            Type("voyage1");
            Click("SAVE");
            Assert.True(File.Exists(Path.Combine(data, "Saves", "voyage1.plsave")));
            Assert.Null(Top);

            // Escape menu > Disconnect leaves the game for the main menu.
            OpenEscapeMenu();
            PLUIEscapeMenu.Instance.OnClick_Disconnect();
            Until(Player.Program.MainMenuOpen, "the main menu");
            Assert.Null(PhotonNetwork.room);
            Assert.True(PLEncounterManager.Instance.PlayerShip == null);

            // Load Game lists the save; picking it fills in its names; Engage starts the crew from it.
            PLUIMainMenu.Instance.ClickLoadGame();
            Frames(5);
            Assert.IsType<PLLoadGameMenu>(Top);
            var row = Assert.Single(SaveRows());
            Assert.Equal("voyage1.plsave", RowLabel(row));
            row.onClick.Invoke();
            Frames(5);
            Assert.Equal("Endeavour", PLUILoadMenu.Instance.ShipNameField.text);
            Assert.False(PLUILoadMenu.Instance.OnlinePlay.isOn);
            // Asking to play it online while offline is answered by the offline-mode question; the player stays offline.
            PLUILoadMenu.Instance.OnlinePlay.isOn = true;
            PLUILoadMenu.Instance.ClickEngage();
            Assert.IsType<PLOfflineModeMenu>(Top);
            Click("Continue in offline mode");
            Assert.IsType<PLLoadGameMenu>(Top);
            PLUILoadMenu.Instance.OnlinePlay.isOn = false;
            Frames(60);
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
            BootReturning(data =>
            {
                WriteSaveHeader(Path.Combine(data, "Saves", "old.plsave"), 27);
                WriteSaveHeader(Path.Combine(data, "Saves", "cut.plsave"), 60);
            });
            PLUIMainMenu.Instance.ClickLoadGame();
            Frames(5);
            var rows = SaveRows().ToDictionary(RowLabel);
            Assert.Equal(new[] { "cut.plsave", "old.plsave     (OUTDATED VERSION)" }, rows.Keys.OrderBy(k => k));

            // An outdated format is refused with a message.
            rows["old.plsave     (OUTDATED VERSION)"].onClick.Invoke();
            Frames(5);
            Assert.IsType<PLErrorMessageMenu>(Top);
            Click("Confirm");
            Assert.IsType<PLLoadGameMenu>(Top);

            // A save cut short can't be read to its end: reading it fails and nothing is loaded.
            Assert.Throws<EndOfStreamException>(() => rows["cut.plsave"].onClick.Invoke());
            Frames(5);
            Assert.False(PLUILoadMenu.Instance.GameInfo.activeSelf);
            Assert.Null(PhotonNetwork.room);
        }
    }
}
