using System;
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
    public class CrewTests
    {
        static PLPlayer Me => PLNetworkManager.Instance.LocalPlayer;
        static PLTabMenu Tab => PLTabMenu.Instance;

        // The captain of a new crew aboard, with a keyboard.
        static void StartAsCaptain()
        {
            BootReturning();
            OfflineGameTests.StartNewCrew("Endeavour");
        }

        // Tab (released) opens the tab menu.
        static void OpenTabMenu()
        {
            InputState.Press(KeyCode.Tab);
            Frames(1);
            InputState.Release(KeyCode.Tab);
            Frames(2);
            Assert.True(Tab.TabMenuActive);
        }

        [Fact]
        public void CrewXPRaisesTheCrewLevelAndGivesEachCrewmanTwoTalentPoints()
        {
            StartAsCaptain();
            Assert.Equal(1, PLServer.Instance.CurrentCrewLevel);
            Assert.Equal(0, (int)Me.TalentPointsAvailable);
            // A level takes one more XP than the level the crew is at.
            PLServer.Instance.AddOneCrewXP();
            Frames(30);
            Assert.Equal(1, PLServer.Instance.CurrentCrewLevel);
            PLServer.Instance.AddOneCrewXP();
            Frames(30);
            Assert.Equal(2, PLServer.Instance.CurrentCrewLevel);
            Assert.Equal(0, PLServer.Instance.CurrentCrewXP);
            Assert.Equal(2, (int)Me.TalentPointsAvailable);
            Assert.Contains("CREW IS NOW LEVEL 2!", PLNetworkManager.Instance.ShipLogText);
            OpenTabMenu();
            Assert.Equal("2", Tab.Crew_CrewLevel.text);
            Assert.Equal("0 / 3", Tab.Crew_CrewXP.text);
        }

        // The crew levels up (two XP), so each crewman has two talent points.
        static void LevelUp()
        {
            PLServer.Instance.CurrentCrewXP += 2;
            Until(() => PLServer.Instance.CurrentCrewLevel == 2, "the crew's level-up");
        }

        // The talent row the talents page shows for name.
        static Button TalentRow(string name) =>
            Tab.TalentGrid.GetComponentsInChildren<Button>().First(b => b.GetComponentInChildren<Text>().text == name);

        [Fact]
        public void ATalentPointIsSpentOnATalentOnTheTalentsPage()
        {
            StartAsCaptain();
            LevelUp();
            OpenTabMenu();
            Tab.SetCrewPage(1);
            Frames(2);
            Assert.Equal("CAPTAIN", Tab.TalentPlayerName.text);
            Assert.Equal("2 talent points available", Tab.TalentPointsAvailable.text);
            TalentRow("Health Boost").OnPointerClick(null);
            Frames(2);
            Assert.Equal(1, (int)Me.Talents[(int)ETalents.HEALTH_BOOST]);
            Assert.Equal(1, (int)Me.TalentPointsAvailable);
            Assert.Equal("1 talent point available", Tab.TalentPointsAvailable.text);
        }
    }
}
