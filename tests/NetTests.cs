using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Tests
{
    public class NetTests : GameTest
    {
        public NetTests()
        {
            MultiplayerManager.instance = null;
            MessageBreakWindow.CurrentType = MessageBreakType.None;
        }

        public override void Dispose()
        {
            MultiplayerManager.instance = null;
            MessageBreakWindow.CurrentType = MessageBreakType.None;
            base.Dispose();
        }

        // A chat line goes to the server, which relays it to every client; a client drops its own line.
        [Fact]
        public void AChatMessageGoesThroughTheServerRelayToTheClientHandler()
        {
            var manager = new GameObject("MultiplayerManager").AddComponent<MultiplayerManager>();
            manager.StartHost();
            Frames(1);
            var heard = new List<(int, string)>();
            manager.onChatMessage = (connId, text) => heard.Add((connId, text));
            manager.LocalConnection.Send((short)CustomMsgType.ChatMessageServer, new ChatMessage { senderConnId = 300, textMessage = "Hallo, Welt" });
            manager.LocalConnection.Send((short)CustomMsgType.ChatMessageServer, new ChatMessage { senderConnId = manager.InfoConnId, textMessage = "mine" });
            Frames(1);
            Assert.Equal(new[] { (300, "Hallo, Welt") }, heard);
        }

        [Fact]
        public void JoiningAnAddressWithNoGameEndsInTheTimeoutMessage()
        {
            var manager = new GameObject("MultiplayerManager").AddComponent<MultiplayerManager>();
            var answers = new List<bool>();
            manager.JoinGame(new ConnInfo { EXIP = "192.0.2.1", roomName = "Nobody" }, answers.Add);
            Assert.True(NetworkClient.active);
            Frames(3);
            Assert.Equal(MessageBreakType.Timeout, MessageBreakWindow.CurrentType);
            Assert.Empty(answers);
            Assert.False(MultiplayerManager.instance);
            Assert.False(NetworkClient.active);
        }
    }
}
