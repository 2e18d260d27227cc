// Stand-in for the Photon cloud: a small room server for the stand-in PUN classic client, on loopback TCP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using PhotonWire;

namespace PhotonServer
{
    internal class Client
    {
        public TcpClient Tcp;
        public NetworkStream Stream;
        public string Version;          // null until Hello
        public string Nick = "";
        public readonly Hashtable Props = new Hashtable();
        public GameRoom Room;
        public int Actor;
        public bool Ready;              // announced to the others in the room
    }

    internal class GameRoom
    {
        public string Name;
        public string Version;
        public int MaxPlayers;          // 0: no limit
        public bool Visible = true;
        public int Master;
        public int LastActor;
        public readonly List<Client> Members = new List<Client>();
    }

    /// <summary>
    /// Listens on loopback at the port of PHOTON_SERVER (host:port, default 127.0.0.1:5055). One
    /// thread per client reads messages; all state is kept under one lock and sends happen under
    /// it, so every client sees the others' messages in one order.
    /// </summary>
    internal static class Program
    {
        static readonly object gate = new object();
        static readonly List<GameRoom> rooms = new List<GameRoom>();
        static int roomCounter;

        static int Main()
        {
            string host, error;
            int port;
            if (!Wire.TryGetAddress(out host, out port, out error))
            {
                Console.Error.WriteLine("Photon stand-in server: " + error);
                return 1;
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine("Photon stand-in server: cannot listen on port " + port + ": " + e.Message);
                return 1;
            }
            Console.WriteLine("Photon stand-in server listening on " + listener.LocalEndpoint);
            while (true)
            {
                TcpClient tcp = listener.AcceptTcpClient();
                tcp.NoDelay = true;
                tcp.SendTimeout = 5000;
                Client c = new Client();
                c.Tcp = tcp;
                c.Stream = tcp.GetStream();
                Thread thread = new Thread(() => Serve(c));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        static void Serve(Client c)
        {
            try
            {
                Message m;
                while ((m = Wire.Read(c.Stream)) != null)
                {
                    lock (gate)
                    {
                        Handle(c, m);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Photon stand-in server: dropping a client: " + e.GetType().Name + ": " + e.Message);
            }
            lock (gate)
            {
                Leave(c);
            }
            c.Tcp.Close();
        }

        static void Handle(Client c, Message m)
        {
            object[] a = m.Args;
            GameRoom r = c.Room;
            if (c.Version == null && m.Code != Codes.Hello)
            {
                return;
            }
            switch (m.Code)
            {
                case Codes.Hello:
                    c.Version = (string)a[0] ?? "";
                    Send(c, Codes.Welcome);
                    break;
                case Codes.Ping:
                    Send(c, Codes.Pong, a[0]);
                    break;
                case Codes.SetNick:
                    c.Nick = (string)a[0] ?? "";
                    if (r != null && c.Ready)
                    {
                        SendOthers(c, Codes.PlayerNick, c.Actor, c.Nick);
                    }
                    break;
                case Codes.SetProps:
                    Hashtable changes = (Hashtable)a[0];
                    Wire.Merge(c.Props, changes);
                    if (r != null && c.Ready)
                    {
                        SendOthers(c, Codes.PlayerProps, c.Actor, changes);
                    }
                    break;
                // Rooms carry no open flag here, so only version, visibility, size and readiness
                // limit what a random join finds. Photon also skips rooms that are closed.
                case Codes.JoinRandom:
                    // A room whose players are not all announced yet is still being set up.
                    GameRoom found = r != null ? null : rooms.Find(x => x.Version == c.Version && x.Visible
                        && (x.MaxPlayers == 0 || x.Members.Count < x.MaxPlayers) && x.Members.TrueForAll(y => y.Ready));
                    if (found == null)
                    {
                        Send(c, Codes.JoinRandomFailed);
                    }
                    else
                    {
                        Join(c, found, false);
                    }
                    break;
                case Codes.CreateRoom:
                    string name = (string)a[0];
                    if (r != null)
                    {
                        Send(c, Codes.CreateFailed, "already in room " + r.Name);
                        break;
                    }
                    if (name == null)
                    {
                        do
                        {
                            name = "room-" + ++roomCounter;
                        }
                        while (rooms.Exists(x => x.Name == name));
                    }
                    else if (rooms.Exists(x => x.Name == name))
                    {
                        Send(c, Codes.CreateFailed, "a room named " + name + " exists");
                        break;
                    }
                    GameRoom created = new GameRoom();
                    created.Name = name;
                    created.Version = c.Version;
                    created.MaxPlayers = (int)a[1];
                    rooms.Add(created);
                    Join(c, created, true);
                    break;
                case Codes.Ready:
                    if (r != null && !c.Ready)
                    {
                        c.Ready = true;
                        SendOthers(c, Codes.PlayerJoined, c.Actor, c.Nick, c.Props);
                    }
                    break;
                case Codes.SetVisible:
                    if (r != null)
                    {
                        r.Visible = (bool)a[0];
                    }
                    break;
                // Nothing is stored for players who join later. In Photon, PUN's instantiations go
                // into the room's event cache and are replayed to each newcomer; here a later
                // joiner gets only what is relayed after it arrives.
                case Codes.Rpc:
                case Codes.Instantiate:
                case Codes.Destroy:
                    if (r != null)
                    {
                        object[] relayed = new object[a.Length + 1];
                        relayed[0] = c.Actor;
                        Array.Copy(a, 0, relayed, 1, a.Length);
                        SendOthers(c, m.Code, relayed);
                    }
                    break;
                default:
                    Console.Error.WriteLine("Photon stand-in server: unknown message code " + m.Code);
                    break;
            }
        }

        static void Join(Client c, GameRoom r, bool created)
        {
            c.Room = r;
            c.Actor = ++r.LastActor;
            c.Ready = false;
            if (created)
            {
                r.Master = c.Actor;
            }
            List<object> players = new List<object>();
            foreach (Client o in r.Members)
            {
                if (o.Ready)
                {
                    players.Add(o.Actor);
                    players.Add(o.Nick);
                    players.Add(o.Props);
                }
            }
            r.Members.Add(c);
            Send(c, Codes.Joined, r.Name, created, c.Actor, r.Master, r.Visible, players.ToArray());
        }

        static void Leave(Client c)
        {
            GameRoom r = c.Room;
            if (r == null)
            {
                return;
            }
            r.Members.Remove(c);
            c.Room = null;
            c.Ready = false;
            if (r.Members.Count == 0)
            {
                rooms.Remove(r);
                return;
            }
            if (r.Master == c.Actor)
            {
                r.Master = r.Members[0].Actor;
                foreach (Client o in r.Members)
                {
                    r.Master = Math.Min(r.Master, o.Actor);
                }
            }
            foreach (Client o in r.Members)
            {
                Send(o, Codes.PlayerLeft, c.Actor, r.Master);
            }
        }

        static void SendOthers(Client c, byte code, params object[] args)
        {
            byte[] frame = Wire.Encode(code, args);
            foreach (Client o in c.Room.Members)
            {
                if (o != c)
                {
                    Write(o, frame);
                }
            }
        }

        static void Send(Client c, byte code, params object[] args)
        {
            Write(c, Wire.Encode(code, args));
        }

        /// <summary>
        /// A client that cannot take a message within the send timeout is closed; its own thread
        /// then removes it.
        /// </summary>
        static void Write(Client c, byte[] frame)
        {
            try
            {
                c.Stream.Write(frame, 0, frame.Length);
            }
            catch (IOException)
            {
                c.Tcp.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
