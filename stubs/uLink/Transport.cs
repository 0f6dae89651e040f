// Part of the stand-in for uLink (uLobby uses it too): TCP links carrying length-prefixed messages, read and written on
// background threads; everything they receive is queued and handled on the engine's main thread at the start of a frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

[assembly: InternalsVisibleTo("uLobby")]

namespace uLink
{
    internal static class Pump
    {
        static readonly ConcurrentQueue<Action> s_Queue = new ConcurrentQueue<Action>();
        static int s_Hooked;

        public static void Hook()
        {
            if (Interlocked.Exchange(ref s_Hooked, 1) == 0) Engine.FrameStart += Drain;
        }

        public static void Post(Action action) { s_Queue.Enqueue(action); }

        static void Drain()
        {
            Action action;
            while (s_Queue.TryDequeue(out action))
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            Network.SendStates();
        }
    }

    internal sealed class Link
    {
        readonly TcpClient m_Tcp;
        readonly BlockingCollection<byte[]> m_Out = new BlockingCollection<byte[]>();
        readonly Action<Link, BitStream> m_OnMessage;
        readonly Action<Link> m_OnClosed;
        public readonly IPEndPoint remote;

        Link(TcpClient tcp, Action<Link, BitStream> onMessage, Action<Link> onClosed)
        {
            tcp.NoDelay = true;
            m_Tcp = tcp;
            IPEndPoint ep = (IPEndPoint)tcp.Client.RemoteEndPoint;
            remote = ep.Address.IsIPv4MappedToIPv6 ? new IPEndPoint(ep.Address.MapToIPv4(), ep.Port) : ep;
            m_OnMessage = onMessage;
            m_OnClosed = onClosed;
        }

        void Start()
        {
            new Thread(ReadLoop) { IsBackground = true, Name = "net read" }.Start();
            new Thread(WriteLoop) { IsBackground = true, Name = "net write" }.Start();
        }

        public static Link Accepted(TcpClient tcp, Action<Link, BitStream> onMessage, Action<Link> onClosed)
        {
            Link link = new Link(tcp, onMessage, onClosed);
            link.Start();
            return link;
        }

        // Connects on a background thread; the outcome comes back on the main thread.
        public static void Connect(string host, int port, Action<Link, BitStream> onMessage, Action<Link> onClosed,
                                   Action<Link> onConnected, Action<string> onFailed)
        {
            Pump.Hook();
            new Thread(() =>
            {
                TcpClient tcp = new TcpClient();
                try { tcp.Connect(host, port); }
                catch (Exception e) { tcp.Close(); Pump.Post(() => onFailed(e.Message)); return; }
                Link link = new Link(tcp, onMessage, onClosed);
                Pump.Post(() => onConnected(link));
                link.Start();
            }) { IsBackground = true, Name = "net connect" }.Start();
        }

        public void Send(BitStream message)
        {
            try { m_Out.Add(message.ToArray()); }
            catch (InvalidOperationException) { }
        }

        // Sends what is queued, then closes.
        public void Close() { m_Out.CompleteAdding(); }

        void WriteLoop()
        {
            try
            {
                NetworkStream net = m_Tcp.GetStream();
                foreach (byte[] data in m_Out.GetConsumingEnumerable())
                {
                    net.Write(BitConverter.GetBytes(data.Length), 0, 4);
                    net.Write(data, 0, data.Length);
                }
            }
            catch (Exception) { }
            m_Tcp.Close();
        }

        void ReadLoop()
        {
            try
            {
                NetworkStream net = m_Tcp.GetStream();
                byte[] size = new byte[4];
                while (ReadFull(net, size))
                {
                    byte[] data = new byte[BitConverter.ToInt32(size, 0)];
                    if (!ReadFull(net, data)) break;
                    Pump.Post(() => m_OnMessage(this, new BitStream(data)));
                }
            }
            catch (Exception) { }
            m_Out.CompleteAdding();
            Pump.Post(() => m_OnClosed(this));
        }

        static bool ReadFull(Stream s, byte[] buffer)
        {
            int got = 0;
            while (got < buffer.Length)
            {
                int n = s.Read(buffer, got, buffer.Length - got);
                if (n <= 0) return false;
                got += n;
            }
            return true;
        }
    }

    internal sealed class Listener
    {
        readonly TcpListener m_Listener;
        public readonly int port;

        public Listener(int port, Action<TcpClient> onAccepted)
        {
            Pump.Hook();
            // Only programs on the same machine can connect, because the listener binds the
            // loopback address alone; a real uLink or uLobby server listens on the machine's
            // network interfaces and accepts remote connections.
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            this.port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient tcp = m_Listener.AcceptTcpClient();
                        Pump.Post(() => onAccepted(tcp));
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true, Name = "net accept" }.Start();
        }

        public void Stop() { m_Listener.Stop(); }
    }

    // Calls methods by name, as Unity messages and RPCs are: every method of that name whose parameters take the
    // arguments, or the arguments followed by `extra` (the message info, or a callback's optional argument).
    internal static class Invoker
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static bool Call(object target, string name, object[] args, object extra, bool rpcOnly)
        {
            bool found = false;
            List<MethodInfo> seen = new List<MethodInfo>();
            for (Type t = target.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || seen.Contains(m.GetBaseDefinition())) continue;
                    seen.Add(m.GetBaseDefinition());
                    if (rpcOnly && !m.IsDefined(typeof(RPC), true)) continue;
                    object[] call = Fit(m.GetParameters(), args, extra);
                    if (call == null) continue;
                    found = true;
                    try
                    {
                        object result = m.Invoke(target, call);
                        if (result is IEnumerator routine && target is UnityEngine.MonoBehaviour mb) mb.StartCoroutine(routine);
                    }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                }
            return found;
        }

        static object[] Fit(ParameterInfo[] ps, object[] args, object extra)
        {
            int n = args.Length;
            bool withExtra = extra != null && ps.Length == n + 1 && ps[n].ParameterType.IsInstanceOfType(extra);
            if (ps.Length != n && !withExtra) return null;
            object[] call = new object[ps.Length];
            for (int i = 0; i < n; i++)
                if (!BitStream.TryConvert(args[i], ps[i].ParameterType, out call[i])) return null;
            if (withExtra) call[n] = extra;
            return call;
        }

        // A uLink callback to every script of the loaded scene, as a Unity message.
        public static void Broadcast(string name, object arg)
        {
            foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
                if (o) Call(o, name, new object[0], arg, false);
        }
    }
}
