using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class NetTests : GameTest
    {
        /// <summary>
        /// These statics are changed for the test and put back in Dispose.
        /// </summary>
        readonly string savePath;
        readonly string netNick = Profile.netNick;

        public NetTests()
        {
            savePath = Save.path;
            // Saves are pointed at the test's data folder before Clear empties it.
            Save.path = DataPath + System.IO.Path.DirectorySeparatorChar;
            Save.Clear();
            Save.lastSave = false;
            // Clearing this keeps a manager left by an earlier test from being taken as this
            // one's.
            MultiplayerManager.instance = null;
            MessageBreakWindow.CurrentType = MessageBreakType.None;
            Player.local = null;
            // The menu's intro plays once per profile; a test from the logo scene plays it.
            Singleton<Profile>.GetInstance().loaded = false;
        }

        /// <summary>
        /// Each static the constructor or a test changes is put back, including the nickname a test
        /// may type.
        /// </summary>
        public override void Dispose()
        {
            MultiplayerManager.instance = null;
            MessageBreakWindow.CurrentType = MessageBreakType.None;
            Save.path = savePath;
            Profile.netNick = netNick;
            Singleton<Profile>.GetInstance().loaded = false;
            base.Dispose();
        }

        /// <summary>New game from the main menu, classic mode, until the local player is in the ready world.</summary>
        void HostSinglePlayerGame()
        {
            SceneManager.LoadScene(Host.MainMenuScene.Names[0]);
            // LoadScene takes effect on a later frame, so the menu is not there yet without these
            // frames.
            Frames(2);
            // The menu takes no click until a nickname is confirmed.
            ConfirmNickname();
            foreach (string name in new[] { "StartGameButton", "NewGameButton", "ClassicModeButton" })
            {
                // HostClick answers false when the button can't be clicked; the button's name
                // becomes the failure message.
                Assert.True(EventSystem.HostClick(name), name);
                Frames(1);
            }
            // The wait is capped at 300 frames, so a game that never gets ready fails the caller's
            // asserts instead of hanging.
            for (int i = 0; i < 300 && !(Player.local && World.current.state == WorldState.ReadyAndLoaded); i++) Frames(1);
        }

        [Fact]
        public void ASinglePlayerGameIsHostedAndTheLocalPlayerSpawnsWithItsTransport()
        {
            HostSinglePlayerGame();
            MultiplayerManager manager = MultiplayerManager.instance;
            Assert.Equal(Host.WorldGenerationScene.Name, SceneManager.GetActiveScene().name);
            Assert.True(manager.isHost && NetworkServer.active && NetworkClient.active);
            Assert.True(Player.local);
            Transport transport = Player.local.GetComponent<Transport>();
            Assert.True(transport.isLocalPlayer && transport.isServer);
            Assert.Same(transport, manager.localTransport);
            // allTransports is keyed by the transport's netId.
            Assert.Same(transport, manager.allTransports[transport.netId.Value]);
        }

        // Save and quit stops a host that has no clients to wait for; the save is a single-player one,
        // and loading it from the menu hosts the game again.
        [Fact]
        public void QuittingEndsTheSinglePlayerHostAndItsSaveLoadsIntoANewHostedGame()
        {
            HostSinglePlayerGame();
            Frames(150);
            EngineLoop.PressKey(KeyCode.Escape);
            Frames(2);
            Assert.True(EventSystem.HostClick("QuitButton"));
            Frames(2);
            Assert.True(EventSystem.HostClick("QuitYesButton"));
            // Save and quit ends with a return to the menu scene; this waits for it, capped at 300
            // frames.
            for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != Host.MainMenuScene.Names[0]; i++) Frames(1);
            Frames(2);
            Assert.False(MultiplayerManager.instance);
            Assert.False(NetworkServer.active);
            // Exactly one save exists, and it is not a multiplayer one.
            Assert.False(Assert.Single(Save.GetSaves()).isMultiplayer);

            // The old player is cleared so the wait below stops only for the loaded game's player.
            Player.local = null;
            ConfirmNickname();
            foreach (string name in new[] { "StartGameButton", "LoadGameButton", "LoadButton" })
            {
                Assert.True(EventSystem.HostClick(name), name);
                Frames(1);
            }
            for (int i = 0; i < 300 && !Player.local; i++) Frames(1);
            Assert.True(Player.local && MultiplayerManager.instance.isHost);
        }

        // The death screen's restart sends the resurrect command; the server's body sends the RPC that
        // resurrects the player on every client, the host's own included.
        [Fact]
        public void RestartAfterDeathResurrectsThePlayerThroughCommandAndRpc()
        {
            HostSinglePlayerGame();
            Player player = Player.local;
            // Health at zero is noticed over the following frames, not at once.
            player.Get(StatType.Health).value = 0;
            Frames(80);
            Assert.True(player.isDead);
            Assert.True(EventSystem.HostClick("RestartButton"));
            // These frames give the command and its RPC time to run.
            Frames(70);
            Assert.False(player.isDead);
            // The resurrected player comes back at full health.
            Assert.Equal(player.Get(StatType.HealthMax).value, player.Get(StatType.Health).value);
        }

        [Fact]
        public void TheTabPlayerListShowsTheHostedPlayerWhileTabIsHeld()
        {
            HostSinglePlayerGame();
            // The host is the only player, so the list has exactly one line, under the host's
            // netId.
            PlayerListUILine line = Assert.Single(Object.FindObjectsOfType<PlayerListUILine>());
            Assert.Equal(Profile.netNick, line.playerName);
            Assert.Equal(Player.local.GetComponent<Transport>().netId.Value, line.netId);
            // The list stays open only while Tab is held down.
            EngineLoop.HoldKey(KeyCode.Tab, true);
            Frames(2);
            Assert.True(GUICanvasSoul.Instance.playerListOpen);
            EngineLoop.HoldKey(KeyCode.Tab, false);
            Frames(2);
            Assert.False(GUICanvasSoul.Instance.playerListOpen);
        }

        // The host's own line comes back from the server's relay and is dropped there, so it shows once.
        [Fact]
        public void AChatLineTypedInTheGameReachesTheChatWindowOnce()
        {
            HostSinglePlayerGame();
            GameChatController chat = GUICanvasSoul.Instance.GameInterface.GameChat;
            EngineLoop.PressKey(KeyCode.Return);
            Frames(2);
            Assert.True(GUICanvasSoul.Instance.gameChatOpen);
            Assert.True(EventSystem.HostSubmit("Hallo Welt"));
            // The line goes to the server and is relayed back before it shows.
            Frames(3);
            string log = chat.GetComponentsInChildren<Text>(true).First(t => t.name == "ChatText").text;
            Assert.EndsWith(Profile.netNick + ":</color> Hallo Welt", log);
            // Single proves the relayed copy of the host's own line was not added a second time.
            Assert.Single(chat.messageLines, l => l.GetComponentsInChildren<Text>(true).Any(t => t.text.EndsWith("Hallo Welt")));
        }

        // A chat line goes to the server, which relays it to every client; a client drops its own line.
        [Fact]
        public void AChatMessageGoesThroughTheServerRelayToTheClientHandler()
        {
            // No menu or scene is used; the manager is made and hosted directly.
            MultiplayerManager manager = Object.Instantiate(Host.PlayerPrefab.MultiplayerManager);
            manager.StartHost();
            Frames(1);
            var heard = new List<(int, string)>();
            manager.onChatMessage = (connId, text) => heard.Add((connId, text));
            // 300 stands for some other client's connection, so this line is relayed to the
            // handler.
            manager.LocalConnection.Send((short)CustomMsgType.ChatMessageServer, new ChatMessage { senderConnId = 300, textMessage = "Hallo, Welt" });
            // This one carries the host's own id and is dropped, so only the first line is heard.
            manager.LocalConnection.Send((short)CustomMsgType.ChatMessageServer, new ChatMessage { senderConnId = manager.InfoConnId, textMessage = "mine" });
            Frames(1);
            Assert.Equal(new[] { (300, "Hallo, Welt") }, heard);
        }

        // The address is this machine's, as the manager's setting gives it; no game is hosted there.
        [Fact]
        public void JoiningAnAddressWithNoGameEndsInTheTimeoutMessage()
        {
            SceneManager.LoadScene(Host.MainMenuScene.Names[0]);
            Frames(2);
            MultiplayerManager manager = Object.Instantiate(Host.PlayerPrefab.MultiplayerManager);
            var answers = new List<bool>();
            // The answer callback is never called: a timeout reports through the message window
            // instead.
            manager.JoinGame(new ConnInfo { EXIP = manager.externalIP, roomName = "Nobody" }, answers.Add);
            Assert.True(NetworkClient.active);
            Frames(3);
            // The timeout is reached within three frames.
            Assert.Equal(MessageBreakType.Timeout, MessageBreakWindow.CurrentType);
            Assert.Empty(answers);
            // The failed join removes the manager and stops the client.
            Assert.False(MultiplayerManager.instance);
            Assert.False(NetworkClient.active);
            Text message = Object.FindObjectOfType<MessageBreakWindow>().GetComponentsInChildren<Text>().Single();
            // The message is the translated key, shown in upper case.
            Assert.Equal("MainMenu:Multiplayer:Message:Timeout".T().ToUpper(), message.text);
            Assert.True(EventSystem.HostClick("MessageBreakOKButton"));
            // OK closes the message window.
            Assert.Equal(MessageBreakType.None, MessageBreakWindow.CurrentType);
        }

        // The menu asks the nickname first and takes no click until then; a game hosted from its multiplayer screen opens its
        // lobby under that nickname, is listed under its name (the lookup the server browser makes) and starts on StartButton.
        [Fact]
        public void AGameHostedFromTheMultiplayerScreenIsListedByItsNameAndStarts()
        {
            SceneManager.LoadScene(Host.Boot.FirstScene);
            // The wait for the menu is capped at 600 frames.
            for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != Scenes.MainMenu; i++) Frames(1);
            // These frames let the menu's intro finish; the constructor marked the profile as not
            // loaded, so the intro plays.
            Frames(1500);
            // A two-letter nickname is not taken: OK can't be clicked, and the multiplayer button
            // stays shut until a nickname is confirmed.
            Assert.True(EventSystem.HostSubmit("ab"));
            Frames(2);
            Assert.False(EventSystem.HostClick("NicknameOKButton"));
            Assert.True(EventSystem.HostClick("StartGameButton"));
            Frames(5);
            Assert.False(EventSystem.HostClick("MultiplayerButton"));
            Assert.True(EventSystem.HostClick("NicknameInput"));
            Assert.True(EventSystem.HostSubmit("Tester"));
            Frames(2);
            Assert.Equal("Tester", Profile.netNick);

            foreach (string name in new[] { "StartGameButton", "MultiplayerButton", "HostServerTab", "ServerNameInput" })
            {
                Assert.True(EventSystem.HostClick(name), name);
                Frames(2);
            }
            Assert.True(EventSystem.HostSubmit("Bunker"));
            Frames(2);
            Assert.True(EventSystem.HostClick("CreateButton"));
            Frames(5);
            MultiplayerManager manager = MultiplayerManager.instance;
            Assert.True(manager.isHost && NetworkServer.active);
            Assert.True(Object.FindObjectOfType<MultiplayerScreen>().isLobby);
            Assert.True(EventSystem.HostClick("ChatInput"));
            Assert.True(EventSystem.HostSubmit("hi"));
            Frames(2);
            // The lobby shows the host's nickname in upper case.
            Assert.EndsWith(": TESTER", GameObject.Find("HostName").GetComponent<Text>().text);
            string chat = GameObject.Find("ChatText").GetComponent<Text>().text;
            // The first chat line names the host.
            Assert.Contains("TESTER", chat.Split('\n')[0]);
            // The lobby chat puts two spaces after the colon.
            Assert.EndsWith("TESTER:  hi", chat);

            var lobbies = new List<SteamLobbyInfo>();
            // The lobby list is filtered by this name, as the server browser filters it.
            manager.searchByLobbyName = "Bunker";
            manager.RequestSteamLobbyList(lobbies.AddRange);
            Frames(2);
            SteamLobbyInfo lobby = Assert.Single(lobbies);
            // The listed lobby carries the room name and the host's NAT helper guid.
            Assert.Equal(("Bunker", manager.natHelper.guid), (lobby.RN, lobby.Guid));

            Assert.True(EventSystem.HostClick("StartButton"));
            for (int i = 0; i < 600 && !Player.local; i++) Frames(1);
            Assert.Equal(Scenes.WorldGeneration, SceneManager.GetActiveScene().name);
            Assert.True(Player.local && manager.HostGameStarted);
            // The whole flow, from boot to the started game, logs no exception.
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }
    }
}
