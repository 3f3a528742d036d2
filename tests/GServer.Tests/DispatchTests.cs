/*
 * Checks that commands received on a connection reach the handlers registered with AddEvent, and
 * stop reaching them after RemoveEvent or GCommands.RemoveByModule. It also checks that a throwing
 * handler is logged when GCommands.IsServer is set and rethrown otherwise. A loopback TcpListener
 * on a free port yields a connected pair of GTCPClient objects. Round sends a login followed by a
 * ComRegistrer marker and collects what the handlers push into one BlockingCollection until the
 * marker shows up. Handlers and IsServer are static, so every registration is undone in finally
 * blocks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GServer;
using Xunit;

// GCommands is static: every test class that touches it joins this collection.
[CollectionDefinition("GCommands", DisableParallelization = true)]
public class GCommandsCollection { }

// L3: received commands reach the handlers added with ComX.AddEvent.
[Collection("GCommands")]
public class DispatchTests
{
    /// <summary>
    /// Filled by OnLogin and OnMark and drained by Round; a BlockingCollection lets Take wait until
    /// a handler adds something.
    /// </summary>
    readonly BlockingCollection<string> got = new BlockingCollection<string>();

    void OnLogin(ComLogin com) { got.Add(com.login); }
    /// <summary>
    /// The marker is queued after the login in the same packet, so Round treats its arrival as the
    /// end of that round.
    /// </summary>
    void OnMark(ComRegistrer com) { got.Add("mark"); }

    // Sends a login and a marker; returns the logins handled before the marker arrived.
    string Round(GTCPClient from, string login)
    {
        from.AddPacket(new ComLogin { login = login });
        from.AddPacket(new ComRegistrer());
        from.SendPacket();
        List<string> res = new List<string>();
        // Each Take gets a fresh five-second token, so a missing marker ends in
        // OperationCanceledException instead of a hang.
        for (string s; (s = got.Take(new CancellationTokenSource(5000).Token)) != "mark"; ) res.Add(s);
        return string.Join(",", res);
    }

    [Fact]
    public void HandlersReceiveOverTcpUntilRemoved()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        GTCPClient client = new GTCPClient();
        ManualResetEventSlim down = new ManualResetEventSlim();
        client.OnTCPClientDisconnect += c => down.Set();
        // Port 0 lets the operating system pick a free port, and LocalEndpoint reports the port it
        // chose.
        Assert.True(client.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
        GTCPClient server = new GTCPClient(listener.AcceptSocket());
        server.Start();
        // Only one connection is needed, so the listener stops once it has been accepted.
        listener.Stop();
        // A random module id: handlers added under it can later be removed by that id.
        UIN module = UIN.NewUin;
        ComRegistrer.AddEvent(OnMark);
        try
        {
            ComLogin.AddEvent(OnLogin);
            Assert.Equal("a", Round(server, "a"));
            ComLogin.RemoveEvent(OnLogin);
            Assert.Equal("", Round(server, "b"));
            ComLogin.AddEvent(OnLogin, module);
            // Removing with a different module id must leave the handler in place, so "c" is still
            // handled.
            ComLogin.RemoveEvent(OnLogin, UIN.NewUin);
            Assert.Equal("c", Round(server, "c"));
            ComLogin.RemoveEvent(OnLogin, module);
            Assert.Equal("", Round(server, "d"));
            ComLogin.AddEvent(OnLogin, module);
            // RemoveByModule drops the handlers added under module, which here is OnLogin again.
            GCommands.RemoveByModule(module);
            Assert.Equal("", Round(server, "e"));

            // With a read handler attached, commands are handed over for dispatch elsewhere.
            BlockingCollection<byte[]> raw = new BlockingCollection<byte[]>();
            client.OnTCPClientRead += (c, data) => raw.Add(data);
            ComLogin.AddEvent(OnLogin);
            server.SendCommand(new ComLogin { login = "f" });
            // Nothing dispatches the bytes handed to the read handler here, so the test calls
            // ExecuteCommand on them itself. It must return true and deliver the login to OnLogin.
            Assert.True(GCommands.ExecuteCommand(client, raw.Take(new CancellationTokenSource(5000).Token)));
            Assert.Equal("f", got.Take());

            server.Close();
            // Closing the sending side must raise OnTCPClientDisconnect on the client within five
            // seconds.
            Assert.True(down.Wait(5000));
        }
        finally
        {
            ComLogin.RemoveEvent(OnLogin);
            ComRegistrer.RemoveEvent(OnMark);
            client.Close();
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void FailingHandlerIsLoggedOnServerRethrownOnClient(bool isServer)
    {
        // The message carries isServer, so each theory row looks for its own error text.
        _ComReloadResourcesEvent fail = c => throw new InvalidOperationException("boom " + isServer);
        ComReloadResources.AddEvent(fail);
        // IsServer is static, so it is reset to false in finally for the tests that follow.
        GCommands.IsServer = isServer;
        try
        {
            byte[] data = new ComReloadResources().Build();
            if (isServer)
            {
                GCommands.ExecuteCommand(null, data);
                // With IsServer set, ExecuteCommand must not throw; it logs
                // "ComReloadResources.Execute" followed by the exception message. The list is
                // locked while it is read.
                lock (GError.Errors) Assert.Contains("ComReloadResources.Execute boom True", GError.Errors);
            }
            else Assert.Throws<InvalidOperationException>(() => GCommands.ExecuteCommand(null, data));
        }
        finally
        {
            GCommands.IsServer = false;
            ComReloadResources.RemoveEvent(fail);
        }
    }
}
