/*
 * Checks two parts of the network layer with no connection. A command is written to a bit stream
 * and rebuilt through the command manager with its list fields intact. Then a client-side property
 * manager reads a server-side one's streams: the first read runs every handler, and later reads
 * run only the handlers of properties that changed.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NetLayerTests
{
    [Fact]
    public void CommandWrittenToABitStreamIsRebuiltWithItsFields()
    {
        Support.Fresh(ApplicationEnum.Lobby);
        new GameObject("Factory").AddComponent<NetCmdFactory>();
        GameSessionCmd sent = new GameSessionCmd();
        sent.mClientIDs.Data.Add("alice");
        sent.mClientIDs.Data.Add("bob");
        // A negative and a large token check that each int keeps its sign and size across the
        // stream.
        sent.mTokens.Data.Add(-7);
        sent.mTokens.Data.Add(123456);

        // As LobbyServer.L and BasicLobby.L read it: the command id, then the command's own fields.
        uLink.BitStream stream = sent.WriteNetCmd();
        // The stream's read position is now past the id, so ReadNetCmd fills the empty command of
        // that type from the remaining fields.
        NetCmd read = NetCmdManager.Singleton.CreateCmd(stream.Read<ushort>());
        read.ReadNetCmd(stream);

        GameSessionCmd got = Assert.IsType<GameSessionCmd>(read);
        Assert.Equal(new List<string> { "alice", "bob" }, got.mClientIDs.Data);
        Assert.Equal(new List<int> { -7, 123456 }, got.mTokens.Data);
    }

    [Fact]
    public void ClientRunsTheHandlersOfPropertiesSetBeforeItJoinedThenOnlyOfChangedOnes()
    {
        Support.Fresh(ApplicationEnum.Server);
        PropertyManager server = new GameObject("Server").AddComponent<PropertyManager>();
        GameStatusProperty status = new GameStatusProperty();
        GameTimeProperty time = new GameTimeProperty();
        server.AddServerProperty(status);
        server.AddServerProperty(time);

        PropertyManager client = new GameObject("Client").AddComponent<PropertyManager>();
        client.AddServerProperty(new GameStatusProperty());
        client.AddServerProperty(new GameTimeProperty());
        List<string> calls = new List<string>();
        // Each handler appends a line, so the list records which handlers ran and in what order.
        client.AddPropertyHandler(typeof(GameStatusProperty), np => calls.Add("status " + ((GameStatusProperty)np).mStatus.Data));
        client.AddPropertyHandler(typeof(GameTimeProperty), np => calls.Add("time " + ((GameTimeProperty)np).mTime.Data));

        status.mStatus.Data = 3;
        // This write goes to a stream that is thrown away, so the client reads the server's second
        // write; that second write still carries both properties, including the unchanged time of
        // 900.
        server.WriteProperties(new uLink.BitStream(), null);
        uLink.BitStream first = new uLink.BitStream();
        server.WriteProperties(first, null);
        client.ReadProperties(first, null);
        Assert.Equal(new List<string> { "status 3", "time 900" }, calls);
        calls.Clear();

        time.mTime.Data = 42;
        uLink.BitStream next = new uLink.BitStream();
        server.WriteProperties(next, null);
        client.ReadProperties(next, null);

        // Status is not reported again because it did not change since the last write.
        Assert.Equal(new List<string> { "time 42" }, calls);
    }
}
