using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Tests.Game;
using static Tests.MainMenuUser;

namespace Tests
{
    public class NetworkTests
    {
        static PLTabMenu Tab => PLTabMenu.Instance;

        // The captain of a new crew aboard (a returning user with the given options).
        static void StartAsCaptain(params string[] options)
        {
            // No extra files are prepared, only the options.
            BootReturning(null, options);
            OfflineGameTests.StartNewCrew("Endeavour");
        }

        // A second player joins the crew, seen from the captain's (master's) side: what his client sends arrives
        // through the network stand-in's control surface — he enters the room (his client instantiates its voice
        // object on joining), asks to be verified (a public crew: no password), logs in once verified (the master
        // creates his crewman), and once his crewman is there picks a class with the player id the master gave him and
        // tells the crew his voice chat runs. Nothing of his own play is run.
        internal static PhotonPlayer JoinCrewmate(string name, int classID)
        {
            var him = RemoteClients.Join(name);
            RemoteClients.Instantiate(him, "NetworkPrefabs/PlayerVoice", Vector3.zero, Quaternion.identity);
            int server = PLServer.Instance.photonView.viewID;
            RemoteClients.Rpc(him, server, "AttemptGetVerified", PhotonTargets.MasterClient, "", -1);
            // The wait ends only on a VerifyClient whose first argument is him.
            Until(() => Sent(him, "VerifyClient").Any(r => r.Parameters[0] == him), name + " verified");
            RemoteClients.Rpc(him, server, "LoginMessage", PhotonTargets.All, him, name);
            Until(() => Sent(him, "ClientGetPlayerID").Any(), name + "'s player id");
            // If the master sent the id more than once, the latest is used.
            int id = (int)Sent(him, "ClientGetPlayerID").Last().Parameters[0];
            // His crewman must exist before its view id is used two calls below.
            Until(() => PLServer.GetPlayerForPhotonPlayer(him) != null, name + "'s crewman");
            RemoteClients.Rpc(him, server, "SetPlayerAsClassID", PhotonTargets.All, id, classID);
            RemoteClients.Rpc(him, PLServer.GetPlayerForPhotonPlayer(him).photonView.viewID, "SetTSValidClientID", PhotonTargets.Others, true);
            Frames(2);
            return him;
        }

        // The RPCs of a name the master sent him.
        static ReceivedRpc[] Sent(PhotonPlayer him, string method) => RemoteClients.Received(him).Where(r => r.MethodName == method).ToArray();

        // Tab (released) opens the tab menu.
        static void OpenTabMenu()
        {
            Press(KeyCode.Tab);
            Assert.True(Tab.TabMenuActive);
        }

        // The crew list's row showing player, once it shows him.
        static PLOverviewPlayerInfoDisplay RowOf(PLPlayer player)
        {
            // The wait and the two frames let the row fill in its labels and buttons. Single then
            // fails on a duplicate row.
            Until(() => Tab.PlayerInfoDisplays.Any(r => r.MyPlayer == player), "the crew list's row of " + player.GetPlayerName(false));
            Frames(2);
            return Tab.PlayerInfoDisplays.Single(r => r.MyPlayer == player);
        }

        // The labels of a row's buttons on show.
        static string[] Offered(PLOverviewPlayerInfoDisplay row) =>
            row.Buttons.Where(b => b.m_Label.gameObject.activeSelf).Select(b => b.m_Label.text).ToArray();

        // A click on the row's button showing label.
        static void ClickRowButton(PLOverviewPlayerInfoDisplay row, string label)
        {
            // Single fails if the label is missing or shows on two buttons.
            row.Buttons.Single(b => b.m_Label.gameObject.activeSelf && b.m_Label.text == label).GetComponent<PLUnityUIHoverButton>().OnPointerClick(null);
            Frames(2);
        }

        [Fact]
        public void AJoiningPlayerShowsInTheCrewListWithHisClassAndTheCaptainKicksHim()
        {
            StartAsCaptain();
            var ann = JoinCrewmate("Ann", 2);
            // Two players are here: the captain and Ann.
            Assert.Equal(2, PhotonNetwork.playerList.Length);
            var crewman = PLServer.GetPlayerForPhotonPlayer(ann);
            Assert.Equal("Ann", crewman.GetPlayerName(false));
            Assert.Equal(2, crewman.GetClassID());
            Assert.Contains("Ann has joined the crew!", PLServer.Instance.ShipLogRight);

            OpenTabMenu();
            var row = RowOf(crewman);
            Assert.Equal("Ann", row.PlayerName.text);
            Assert.Equal("THE SCIENTIST", row.ClassName.text);
            Assert.Equal(new[] { "Kick" }, Offered(row));
            ClickRowButton(row, "Kick");
            Assert.IsType<PLKickPlayerMenu>(Top);
            Assert.Contains("Are you sure you want to kick: Ann?", Texts());
            Click("Kick");
            // Confirming closes the kick dialog.
            Assert.False(Top is PLKickPlayerMenu);
            // He is told to leave; his client isn't here to obey, and the captain's side closes his connection 4 s later
            // (game time, which runs once the tab menu is closed).
            Assert.Single(Sent(ann, "KickSelf"));
            Press(KeyCode.Escape);
            Until(() => !RemoteClients.InRoom(ann), "Ann out of the room");
            Frames(2);
            Assert.Equal(new[] { PhotonNetwork.player }, PhotonNetwork.playerList);
            // His crewman was destroyed; a destroyed Unity object compares equal to null.
            Assert.True(crewman == null);
            // His voice object left with him.
            Assert.DoesNotContain(Object.FindObjectsOfType<PLPhotonVoice>(), v => v.photonView.ownerId == ann.ID);
            Assert.Contains("Ann has left the crew!", PLServer.Instance.ShipLogRight);
            OpenTabMenu();
            // The crew list refreshes on its own, so this waits for the row to go.
            Until(() => Tab.PlayerInfoDisplays.All(r => r.PlayerName.text != "Ann"), "Ann gone from the crew list");
        }

        [Fact]
        public void TheCaptainMutesAJoinedPlayersVoiceFromTheCrewList()
        {
            // Voice chat must be on for his voice to play and for Mute to be offered.
            StartAsCaptain("VoiceChatEnabled=1");
            var ann = JoinCrewmate("Ann", 3);
            var crewman = PLServer.GetPlayerForPhotonPlayer(ann);
            var voice = Object.FindObjectsOfType<PLPhotonVoice>().Single(v => v.photonView.ownerId == ann.ID).GetComponent<AudioSource>();
            Until(() => voice.enabled, "Ann's voice played");
            OpenTabMenu();
            var row = RowOf(crewman);
            // Mute is offered before Kick, in this order.
            Assert.Equal(new[] { "Mute", "Kick" }, Offered(row));
            ClickRowButton(row, "Mute");
            Assert.True(crewman.TS_IsMuted);
            Until(() => Offered(row).First() == "Unmute", "the row offering to unmute Ann");
            // Muting takes effect on his audio source a few frames later, so this waits.
            Until(() => !voice.enabled, "Ann's voice silenced");
        }

        [Fact]
        public void TheKickButtonIsOfferedForNeitherTheCaptainNorABot()
        {
            StartAsCaptain();
            var ann = JoinCrewmate("Ann", 4);
            OpenTabMenu();
            RowOf(PLServer.GetPlayerForPhotonPlayer(ann));
            // The first row offering Add SciBot is used.
            ClickRowButton(Tab.PlayerInfoDisplays.First(r => Offered(r).Contains("Add SciBot")), "Add SciBot");
            Frames(3);
            // Entries of AllPlayers can be null, so they are skipped. Exactly one bot must be
            // found.
            var bot = Assert.Single(PLServer.Instance.AllPlayers, p => p != null && p.IsBot);
            // The captain's own row offers nothing.
            Assert.Empty(Offered(RowOf(PLNetworkManager.Instance.LocalPlayer)));
            Assert.Equal(new[] { "Remove Bot" }, Offered(RowOf(bot)));
            Assert.Equal(new[] { "Kick" }, Offered(RowOf(PLServer.GetPlayerForPhotonPlayer(ann))));
        }
    }
}
