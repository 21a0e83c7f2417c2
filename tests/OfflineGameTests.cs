using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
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

        // In game, the crewman picks a class (its button in the class menu).
        internal static void ChooseClass(int classID)
        {
            // The class menu shows before the network is ready, so both conditions are needed
            // before clicking.
            Until(() => PLUIClassSelectionMenu.Instance.Visuals.activeSelf && !PLLoader.Instance.IsWaitingOnNetwork, "the class menu of the started game");
            // classID indexes the class buttons; 0 is the captain's.
            Click(PLUIClassSelectionMenu.Instance.ClassButtons[classID]);
            Frames(3);
        }

        // The captain's Ready starts the game and the crewman's pawn is spawned.
        internal static void CaptainReady()
        {
            Click(PLUIClassSelectionMenu.Instance.ReadyButton);
            // Ready is done once the local pawn is spawned.
            Until(() => PLNetworkManager.Instance.MyLocalPawn != null, "the crewman's pawn");
        }

        // Play opens the play menu (the user has a name).
        internal static void OpenPlayMenu()
        {
            ClickMainMenu("Play");
            Frames(3);
            Assert.IsType<PLJoinGameMenu>(Top);
        }

        // Singleplayer in the play menu opens the new-crew menu offline.
        internal static PLUICreateGameMenu OpenNewCrewMenu()
        {
            OpenPlayMenu();
            Click(PLUIPlayMenu.Instance.Visuals, "Singleplayer");
            Frames(1);
            Assert.IsType<PLCreateGameMenu>(Top);
            return PLUICreateGameMenu.Instance;
        }

        // A new crew of the Intrepid named ship, started from the new-crew menu, with the player as its captain.
        internal static void StartNewCrew(string ship)
        {
            var menu = OpenNewCrewMenu();
            // The first ship button is the Intrepid.
            Click(menu.ShipSelectionButtons[0]);
            // The name is set on the field directly, not typed.
            menu.ShipNameField.text = ship;
            Click(menu.Visuals, "Engage");
            ChooseClass(0);
            CaptainReady();
        }

        // The escape menu, as the pause key opens it (PLNetworkManager.Update).
        internal static void OpenEscapeMenu()
        {
            // The pause menu is added directly instead of pressing the pause key.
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
            // The started game runs in build scene 3.
            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
            Assert.True(PLGlobal.Instance.Galaxy.AllSectorInfos.Count > 1);
            Assert.Same(ship, PLNetworkManager.Instance.MyLocalPawn.CurrentShip);
            Assert.Equal("Endeavour", PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("LastCreatedShipName"));
        }

        [Fact]
        public void TheNewCrewMenuRefusesALockedShipTheAbyssShipOutsideItsCampaignAndAnEmptyShipName()
        {
            BootReturning();
            var menu = OpenNewCrewMenu();
            Click(menu.ShipSelectionButtons[6]);   // the Outrider is earned with 20 levels aligned with the Colonial Union
            Assert.Equal("Ship is locked!", PLTabMenu.Instance.TimedErrorMsg);
            // The Abyss campaign's picture chooses its ship; the main campaign's picture then goes back to the first ship.
            Click(menu.AbyssCampaignImageRoot.GetComponent<Button>());
            Assert.Equal("URV-500", menu.ShipTypeName.text);
            Click(menu.LCCampaignImageRoot.GetComponent<Button>());
            Assert.Equal("Intrepid", menu.ShipTypeName.text);
            Click(menu.ShipSelectionButtons[1]);
            menu.ShipNameField.text = "";
            Click(menu.Visuals, "Engage");
            // An empty name is refused with an error message, and neither a room nor a server is
            // created.
            Assert.IsType<PLErrorMessageMenu>(Top);
            Assert.Null(PhotonNetwork.room);
            // Compared with == rather than Assert.Null, since a destroyed Unity object equals null
            // only through Unity's overloaded ==.
            Assert.True(PLServer.Instance == null);
        }

        [Fact]
        public void ShipInfoOnTheNewCrewMenuShowsTheChosenShipsPropertiesAndEscapeClosesIt()
        {
            BootReturning();
            var menu = OpenNewCrewMenu();
            Click(menu.ShipSelectionButtons[3]);
            Assert.Equal("Roland", menu.ShipTypeName.text);
            Click(menu.Visuals, "Ship Info");
            Assert.IsType<PLViewShipPropertiesMenu>(Top);
            var properties = PLUIViewShipPropertiesMenu.Instance;
            Assert.True(properties.Visuals.activeSelf);
            Assert.Equal("Roland", properties.ShipTypeName.text);
            Assert.Contains("HULL", properties.StatList.text);
            // The maximum hull, formatted without decimals, appears in the second stat list.
            Assert.Contains(properties.TargetShipInfo.MyStats.HullMax.ToString("0"), properties.StatList2.text);
            // Its installed components, a button each in the grids.
            Assert.NotEmpty(properties.ShipComponentsGrid_Basics.GetComponentsInChildren<Button>());

            // Escape closes only the ship info and returns to the new-crew menu.
            Press(Keyboard.current[Key.Escape]);
            Assert.IsType<PLCreateGameMenu>(Top);
            // Its visuals are hidden some frames later, not at once.
            Frames(30);
            Assert.False(properties.Visuals.activeSelf);
        }

        [Fact]
        public void StartingACrewOnlineFindsNoServerAndOffersToReconnect()
        {
            BootReturning();
            OpenPlayMenu();
            Frames(2);
            Click(PLUIPlayMenu.Instance.Visuals, "Start A Crew");
            // Starting a crew leaves offline mode, so the client tries to connect and fails.
            Assert.False(PhotonNetwork.offlineMode);
            Until(() => Top is PLPhotonReconnectMenu, "the failed connection's question");
            Assert.False(PhotonNetwork.connected);
            // Engage without a connection creates neither a room nor a server.
            Click(PLUICreateGameMenu.Instance.Visuals, "Engage");
            Assert.Null(PhotonNetwork.room);
            Assert.True(PLServer.Instance == null);
        }

        [Fact]
        public void TheAcademyStartsOfflineWithItsCrewmanAboardTheTrainingShip()
        {
            BootReturning();
            ClickMainMenu("Academy");
            Until(() => PLNetworkManager.Instance.MyLocalPawn != null && !PLLoader.Instance.IsWaitingOnNetwork, "the academy's start");

            Assert.Equal("The Academy", PhotonNetwork.room.name);
            // The academy runs in build scene 120, combat training in 127.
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
            ClickMainMenu("Combat Training");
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
            // These values are changed from their starting ones, so the asserts after loading
            // prove they came from the save.
            PLServer.Instance.CurrentCrewCredits = 1234;
            PLEncounterManager.Instance.PlayerShip.NumberOfFuelCapsules = 7;
            int seed = PLServer.Instance.GalaxySeed, sector = PLServer.Instance.GetCurrentHubID();
            var sectorType = CurrentSector.VisualIndication;

            // Escape menu > Save Game > a name > SAVE writes the save in the data folder.
            OpenEscapeMenu();
            Assert.Equal("Save Game", PLUIEscapeMenu.Instance.SaveBtnText.text);
            Click(PLUIEscapeMenu.Instance.Visuals, "Save Game");
            Frames(3);
            Assert.IsType<PLSaveGameMenu>(Top);
            Type("voyage1");
            Click("SAVE");
            // The typed name gets the .plsave extension.
            Assert.True(File.Exists(Path.Combine(data, "Saves", "voyage1.plsave")));
            // After saving, no menu is open.
            Assert.Null(Top);

            // A key rebound afterwards (escape menu > Controls) is written to the bindings file, not over the save.
            var keyboard = Keyboard.current;
            OpenEscapeMenu();
            Click(PLUIEscapeMenu.Instance.Visuals, "Controls");
            SettingsTests.RebindFlashlight(KeyCode.J);
            Assert.Contains("id=\"j\"", File.ReadAllText(Path.Combine(data, "default.bindings")));
            // Escape closes the controls and returns to the pause menu.
            Press(keyboard[Key.Escape]);

            // Escape menu > Disconnect leaves the game for the main menu.
            Assert.IsType<PLPauseMenu>(Top);
            Click(PLUIEscapeMenu.Instance.Visuals, "Disconnect");
            Until(Player.Program.MainMenuOpen, "the main menu");
            Assert.Null(PhotonNetwork.room);
            Assert.True(PLEncounterManager.Instance.PlayerShip == null);

            // Load Game lists the save; picking it fills in its names; Engage starts the crew from it.
            ClickMainMenu("Load Game");
            Frames(3);
            Assert.IsType<PLLoadGameMenu>(Top);
            var row = Assert.Single(SaveRows());
            Assert.Equal("voyage1.plsave", RowLabel(row));
            // The row's handler is invoked directly.
            row.onClick.Invoke();
            Frames(5);
            Assert.Equal("Endeavour", PLUILoadMenu.Instance.ShipNameField.text);
            Assert.False(PLUILoadMenu.Instance.OnlinePlay.isOn);
            // Asking to play it online while offline is answered by the offline-mode question; the player stays offline.
            PLUILoadMenu.Instance.OnlinePlay.isOn = true;
            Click(PLUILoadMenu.Instance.GameInfo, "Engage");
            Assert.IsType<PLOfflineModeMenu>(Top);
            // Staying offline returns to the load menu without starting anything.
            Click("Continue in offline mode");
            Assert.IsType<PLLoadGameMenu>(Top);
            PLUILoadMenu.Instance.OnlinePlay.isOn = false;
            Frames(60);
            Click(PLUILoadMenu.Instance.GameInfo, "Engage");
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
            // The header is 4 + 4 + 8 + 4 = 20 bytes with nothing after it, so a reader that gets
            // past the header reaches the end of the file.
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
                // Version 27 is listed as outdated.
                WriteSaveHeader(Path.Combine(data, "Saves", "old.plsave"), 27);
                // Version 60 passes the version check, so this save fails only when read past its
                // header.
                WriteSaveHeader(Path.Combine(data, "Saves", "cut.plsave"), 60);
                // An empty save (as a crash while saving leaves it) is listed with the others, of no version.
                File.WriteAllBytes(Path.Combine(data, "Saves", "empty.plsave"), new byte[0]);
            });
            ClickMainMenu("Load Game");
            Frames(3);
            // ToDictionary throws if two rows show the same label.
            var rows = SaveRows().ToDictionary(RowLabel);
            // Sorted labels; an outdated save gets five spaces and "(OUTDATED VERSION)" appended.
            Assert.Equal(new[] { "cut.plsave", "empty.plsave     (OUTDATED VERSION)", "old.plsave     (OUTDATED VERSION)" }, rows.Keys.OrderBy(k => k));

            // An outdated format is refused with a message.
            rows["old.plsave     (OUTDATED VERSION)"].onClick.Invoke();
            Frames(5);
            Assert.IsType<PLErrorMessageMenu>(Top);
            Click("Confirm");
            Assert.IsType<PLLoadGameMenu>(Top);

            // A save cut short can't be read to its end: reading it fails and nothing is loaded.
            Assert.Throws<EndOfStreamException>(() => rows["cut.plsave"].onClick.Invoke());
            Frames(5);
            // The save's info panel never opens.
            Assert.False(PLUILoadMenu.Instance.GameInfo.activeSelf);
            Assert.Null(PhotonNetwork.room);
        }
    }
}
