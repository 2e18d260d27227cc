// Stand-in for Photon PUN classic's client: PhotonNetwork, talking over TCP to the stand-in server in stubs/PhotonServer.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ExitGames.Client.Photon;
using PhotonWire;
using UnityEngine;

/// <summary>
/// The server's address comes from PHOTON_SERVER (host:port, default 127.0.0.1:5055). Everything
/// the server sends is handled on the main thread in PhotonHandler.Update; callbacks go by name
/// to every active MonoBehaviour, never from inside a PhotonNetwork call.
/// </summary>
public static class PhotonNetwork
{
    static PhotonSession session;
    static GameObject handler;
    static readonly PhotonPlayer localPlayer = new PhotonPlayer(-1, true);
    static readonly List<PhotonPlayer> others = new List<PhotonPlayer>();
    static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static readonly Dictionary<string, MethodInfo> rpcMethods = new Dictionary<string, MethodInfo>();
    static Room currentRoom;
    static int masterActor;
    static int lastViewNumber;
    static long lastPingSent;
    static bool waitingForLoad;
    static GameObject loadMarker;

    public static ConnectionState connectionState { get; private set; }

    public static Room room
    {
        get
        {
            return currentRoom;
        }
    }

    public static PhotonPlayer player
    {
        get
        {
            return localPlayer;
        }
    }

    /// <summary>
    /// The other players in the order they came, then the local player.
    /// </summary>
    public static PhotonPlayer[] playerList
    {
        get
        {
            List<PhotonPlayer> list = new List<PhotonPlayer>(others);
            list.Add(localPlayer);
            return list.ToArray();
        }
    }

    public static PhotonPlayer[] otherPlayers
    {
        get
        {
            return others.ToArray();
        }
    }

    public static bool isMasterClient
    {
        get
        {
            return currentRoom != null && localPlayer.ID == masterActor;
        }
    }

    internal static int MasterActor
    {
        get
        {
            return masterActor;
        }
    }

    /// <summary>
    /// Starts connecting. Players meet only players of the same game version. Once connected the
    /// lobby is joined and OnJoinedLobby is called.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (session != null)
        {
            Debug.LogError("PhotonNetwork.ConnectUsingSettings: already connecting or connected; call Disconnect first");
            return false;
        }
        string host, error;
        int port;
        if (!Wire.TryGetAddress(out host, out port, out error))
        {
            Debug.LogError("Photon stand-in: " + error);
            return false;
        }
        if (!handler)
        {
            handler = new GameObject("PhotonMono");
            handler.AddComponent<PhotonHandler>();
            UnityEngine.Object.DontDestroyOnLoad(handler);
        }
        connectionState = ConnectionState.Connecting;
        lastPingSent = 0;
        session = new PhotonSession(host, port, gameVersion);
        return true;
    }

    /// <summary>
    /// Closes the connection, which leaves the room. Messages not yet handled are dropped.
    /// </summary>
    public static void Disconnect()
    {
        // No callback follows. In PUN, disconnecting calls OnDisconnectedFromPhoton.
        Reset();
    }

    public static bool JoinRandomRoom()
    {
        if (!InLobby("JoinRandomRoom"))
        {
            return false;
        }
        Send(Codes.JoinRandom);
        return true;
    }

    /// <summary>
    /// A null name lets the server pick one. The creator is the master client.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!InLobby("CreateRoom"))
        {
            return false;
        }
        // Only MaxPlayers is sent. The lobby and the other room options, such as visibility and
        // open state, are ignored here, while PUN applies them to the room.
        Send(Codes.CreateRoom, roomName, roomOptions != null ? (int)roomOptions.MaxPlayers : 0);
        return true;
    }

    /// <summary>
    /// Clones the prefab that Resources.Load finds under that name here and on the other sides;
    /// its root PhotonView gets a new viewID and the local player as owner.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (currentRoom == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate(" + prefabName + "): not in a room");
            return null;
        }
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (!prefab || prefab.GetComponent<PhotonView>() == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate: no prefab '" + prefabName + "' with a PhotonView in Resources");
            return null;
        }
        int viewId = NewViewId();
        Send(Codes.Instantiate, prefabName, viewId, position.x, position.y, position.z,
            rotation.x, rotation.y, rotation.z, rotation.w, group);
        return Spawn(prefab, viewId, localPlayer.ID, position, rotation);
    }

    /// <summary>
    /// The owner or the master client removes the object on every side.
    /// </summary>
    public static void Destroy(GameObject targetGo)
    {
        if (!targetGo)
        {
            return;
        }
        PhotonView view = targetGo.GetComponent<PhotonView>();
        if (view == null)
        {
            Debug.LogError("PhotonNetwork.Destroy: " + targetGo.name + " has no PhotonView");
            return;
        }
        if (currentRoom != null)
        {
            if (!view.isMine && !isMasterClient)
            {
                Debug.LogError("PhotonNetwork.Destroy: " + targetGo.name + " (view " + view.viewID + ") belongs to "
                    + view.owner + "; only its owner or the master client can destroy it");
                return;
            }
            Send(Codes.Destroy, view.viewID);
        }
        PhotonView known;
        if (views.TryGetValue(view.viewID, out known) && ReferenceEquals(known, view))
        {
            views.Remove(view.viewID);
        }
        UnityEngine.Object.Destroy(targetGo);
    }

    /// <summary>
    /// Loads the scene here. Messages wait until it has been built and started.
    /// </summary>
    public static void LoadLevel(int levelNumber)
    {
        // The marker lives in the current scene, so it is gone once the new one is built.
        waitingForLoad = true;
        loadMarker = new GameObject("PhotonLevelLoadMarker");
        Application.LoadLevel(levelNumber);
    }

    /// <summary>
    /// The last measured round trip to the server in milliseconds, measured every second.
    /// </summary>
    public static int GetPing()
    {
        return session != null ? session.Ping : 0;
    }

    internal static void Send(byte code, params object[] args)
    {
        if (session != null)
        {
            session.Send(Wire.Encode(code, args));
        }
    }

    internal static void SendRpc(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        if (currentRoom == null)
        {
            Debug.LogError("PhotonView.RPC(" + methodName + "): not in a room");
            return;
        }
        Send(Codes.Rpc, view.viewID, methodName, parameters);
        if (target == PhotonTargets.All)
        {
            // The target itself is not sent, so Others and MasterClient reach the same sides.
            // AllBuffered is not run locally here, while PUN runs both All and AllBuffered locally
            // at once and keeps buffered calls for players who join later.
            InvokeRpc(view, methodName, parameters);
        }
    }

    internal static PhotonPlayer FindPlayer(int actor)
    {
        if (currentRoom != null && actor == localPlayer.ID)
        {
            return localPlayer;
        }
        return others.Find(p => p.ID == actor);
    }

    /// <summary>
    /// Milliseconds a message waits before it is handled, as it would over a real network: on
    /// loopback the two sides' timed coroutines would otherwise race each other.
    /// </summary>
    const long Latency = 40;

    /// <summary>
    /// Called each frame by the handler: pings, then handles what the server sent.
    /// </summary>
    internal static void Service()
    {
        PhotonSession s = session;
        if (s != null && connectionState == ConnectionState.Connected)
        {
            long now = System.Diagnostics.Stopwatch.GetTimestamp();
            if (lastPingSent == 0 || now - lastPingSent >= System.Diagnostics.Stopwatch.Frequency)
            {
                lastPingSent = now;
                Send(Codes.Ping, now);
            }
        }
        if (waitingForLoad)
        {
            if (loadMarker)
            {
                return;
            }
            waitingForLoad = false;
            loadMarker = null;
        }
        if (s == null)
        {
            return;
        }
        int count = s.Inbox.Count;
        long due = System.Diagnostics.Stopwatch.GetTimestamp() - System.Diagnostics.Stopwatch.Frequency * Latency / 1000;
        for (int i = 0; i < count && session == s && !waitingForLoad; i++)
        {
            Message m;
            if (!s.Inbox.TryPeek(out m) || m.Arrived > due || !s.Inbox.TryDequeue(out m))
            {
                break;
            }
            try
            {
                Handle(s, m);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Photon stand-in: handling message " + m.Code + " failed: " + e.GetType().Name + ": " + e.Message);
            }
        }
    }

    static void Handle(PhotonSession s, Message m)
    {
        object[] a = m.Args;
        PhotonPlayer p;
        PhotonView view;
        switch (m.Code)
        {
            case Codes.Welcome:
                connectionState = ConnectionState.Connected;
                if (!string.IsNullOrEmpty(localPlayer.nickName))
                {
                    Send(Codes.SetNick, localPlayer.nickName);
                }
                if (localPlayer.properties.Count > 0)
                {
                    Send(Codes.SetProps, localPlayer.properties);
                }
                // OnConnectedToPhoton is never called here. PUN calls it on connecting, before
                // OnJoinedLobby.
                Callback("OnJoinedLobby", null);
                break;
            case Codes.JoinRandomFailed:
                Callback("OnPhotonRandomJoinFailed", null);
                break;
            case Codes.CreateFailed:
                // Only logged. PUN calls OnPhotonCreateRoomFailed here.
                Debug.LogError("Photon stand-in: creating the room failed: " + a[0]);
                break;
            case Codes.Joined:
                currentRoom = new Room((string)a[0], (bool)a[4]);
                localPlayer.ID = (int)a[2];
                masterActor = (int)a[3];
                lastViewNumber = 0;
                others.Clear();
                object[] list = (object[])a[5];
                for (int i = 0; i + 2 < list.Length; i += 3)
                {
                    others.Add(NewPlayer(list[i], list[i + 1], list[i + 2]));
                }
                if ((bool)a[1])
                {
                    Callback("OnCreatedRoom", null);
                }
                if (session == s && currentRoom != null)
                {
                    Callback("OnJoinedRoom", null);
                }
                // Only now, with the name and properties set in OnJoinedRoom sent, do the others
                // learn of this player.
                if (session == s && currentRoom != null)
                {
                    Send(Codes.Ready);
                }
                break;
            case Codes.PlayerJoined:
                p = NewPlayer(a[0], a[1], a[2]);
                // The callback runs before the player is added, so during OnPhotonPlayerConnected
                // the newcomer is missing from otherPlayers and playerList. PUN adds the player
                // first.
                Callback("OnPhotonPlayerConnected", p);
                if (session == s && currentRoom != null)
                {
                    others.Add(p);
                }
                break;
            case Codes.PlayerLeft:
                p = others.Find(x => x.ID == (int)a[0]);
                // The master client can change here without any callback. PUN calls
                // OnMasterClientSwitched.
                masterActor = (int)a[1];
                if (p != null)
                {
                    others.Remove(p);
                    Callback("OnPhotonPlayerDisconnected", p);
                }
                break;
            case Codes.PlayerNick:
                p = others.Find(x => x.ID == (int)a[0]);
                if (p != null)
                {
                    p.nickName = (string)a[1];
                }
                break;
            case Codes.PlayerProps:
                p = others.Find(x => x.ID == (int)a[0]);
                if (p != null)
                {
                    Wire.Merge(p.properties, (Hashtable)a[1]);
                }
                break;
            case Codes.Rpc:
                view = FindView((int)a[1]);
                if (view == null)
                {
                    Debug.Log("Photon stand-in: RPC " + a[2] + " for unknown view " + a[1] + " dropped");
                }
                else
                {
                    InvokeRpc(view, (string)a[2], (object[])a[3]);
                }
                break;
            case Codes.Instantiate:
                GameObject prefab = Resources.Load<GameObject>((string)a[1]);
                if (!prefab || prefab.GetComponent<PhotonView>() == null)
                {
                    Debug.LogError("Photon stand-in: no prefab '" + a[1] + "' with a PhotonView in Resources; instantiation by player " + a[0] + " dropped");
                    break;
                }
                Spawn(prefab, (int)a[2], (int)a[0], new Vector3((float)a[3], (float)a[4], (float)a[5]),
                    new Quaternion((float)a[6], (float)a[7], (float)a[8], (float)a[9]));
                break;
            case Codes.Destroy:
                view = FindView((int)a[1]);
                if (view != null)
                {
                    views.Remove(view.viewID);
                    UnityEngine.Object.Destroy(view.gameObject);
                }
                break;
            // Both failures are only logged and reset. PUN calls OnFailedToConnectToPhoton when it
            // cannot connect, and OnConnectionFail and OnDisconnectedFromPhoton when a connection
            // drops.
            case PhotonSession.ConnectFailed:
                Debug.LogError("Photon stand-in: cannot reach the server at " + s.Address + ": " + a[0]);
                Reset();
                break;
            case PhotonSession.ConnectionLost:
                Debug.LogError("Photon stand-in: connection to the server at " + s.Address + " lost");
                Reset();
                break;
            default:
                Debug.LogError("Photon stand-in: unknown message code " + m.Code);
                break;
        }
    }

    static PhotonPlayer NewPlayer(object actor, object nick, object props)
    {
        PhotonPlayer p = new PhotonPlayer((int)actor, false);
        p.nickName = (string)nick ?? "";
        Wire.Merge(p.properties, (Hashtable)props);
        return p;
    }

    static bool InLobby(string what)
    {
        if (connectionState != ConnectionState.Connected || currentRoom != null)
        {
            Debug.LogError("PhotonNetwork." + what + ": only when connected and not in a room");
            return false;
        }
        return true;
    }

    static void Reset()
    {
        if (session != null)
        {
            session.Close();
            session = null;
        }
        connectionState = ConnectionState.Disconnected;
        currentRoom = null;
        others.Clear();
        localPlayer.ID = -1;
        masterActor = 0;
    }

    static int NewViewId()
    {
        // IDs wrap without any check for ones still in use. For actor 2 they run from 2001 to 2999
        // and then back to 2001. PUN skips IDs still held by a view.
        lastViewNumber = lastViewNumber % 999 + 1;
        return localPlayer.ID * 1000 + lastViewNumber;
    }

    static GameObject Spawn(GameObject prefab, int viewId, int ownerActor, Vector3 position, Quaternion rotation)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        PhotonView view = go.GetComponent<PhotonView>();
        view.viewID = viewId;
        view.ownerActor = ownerActor;
        views[viewId] = view;
        return go;
    }

    /// <summary>
    /// Known views first; on a miss the active scene is searched again.
    /// </summary>
    static PhotonView FindView(int viewId)
    {
        PhotonView view;
        if (views.TryGetValue(viewId, out view) && view && view.viewID == viewId)
        {
            return view;
        }
        views.Clear();
        foreach (PhotonView v in UnityEngine.Object.FindObjectsOfType<PhotonView>())
        {
            if (v.viewID != 0 && !views.ContainsKey(v.viewID))
            {
                views[v.viewID] = v;
            }
        }
        return views.TryGetValue(viewId, out view) ? view : null;
    }

    static void InvokeRpc(PhotonView view, string methodName, object[] args)
    {
        foreach (MonoBehaviour b in view.gameObject.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = RpcMethod(b.GetType(), methodName, args.Length);
            if (method == null)
            {
                continue;
            }
            try
            {
                method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError("RPC " + methodName + " threw " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }
    }

    static MethodInfo RpcMethod(System.Type type, string name, int argCount)
    {
        string key = type.FullName + "." + name + "/" + argCount;
        MethodInfo found;
        if (rpcMethods.TryGetValue(key, out found))
        {
            return found;
        }
        for (System.Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only the name and the parameter count are compared. PUN also checks parameter
                // types, and accepts a method with an extra trailing PhotonMessageInfo parameter,
                // which would not match here.
                if (m.Name == name && m.GetParameters().Length == argCount && m.IsDefined(typeof(PunRPC), true))
                {
                    found = m;
                    break;
                }
            }
        }
        rpcMethods[key] = found;
        return found;
    }

    /// <summary>
    /// Calls the method by name on every active GameObject that has a MonoBehaviour.
    /// </summary>
    static void Callback(string methodName, object argument)
    {
        HashSet<object> seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
        List<GameObject> targets = new List<GameObject>();
        foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (seen.Add(b.gameObject))
            {
                targets.Add(b.gameObject);
            }
        }
        foreach (GameObject go in targets)
        {
            if (go && go.activeInHierarchy)
            {
                go.SendMessage(methodName, argument);
            }
        }
    }
}

/// <summary>
/// Runs PhotonNetwork's message handling each frame; lives on a GameObject kept across scenes.
/// </summary>
internal class PhotonHandler : MonoBehaviour
{
    void Update()
    {
        PhotonNetwork.Service();
    }
}

/// <summary>
/// One connection. Its thread connects, sends Hello, then only reads: pongs set Ping, everything
/// else goes to Inbox for the main thread. Sends come from the main thread.
/// </summary>
internal class PhotonSession
{
    // Put in Inbox by the thread itself, never sent.
    public const byte ConnectFailed = 250;
    public const byte ConnectionLost = 251;

    public readonly ConcurrentQueue<Message> Inbox = new ConcurrentQueue<Message>();
    public readonly string Address;
    public volatile int Ping;

    readonly TcpClient tcp = new TcpClient();
    readonly string host;
    readonly int port;
    readonly string gameVersion;
    readonly object sendLock = new object();
    NetworkStream stream;
    volatile bool closed;

    public PhotonSession(string host, int port, string gameVersion)
    {
        this.host = host;
        this.port = port;
        this.gameVersion = gameVersion;
        Address = host + ":" + port;
        Thread thread = new Thread(Run);
        thread.IsBackground = true;
        thread.Name = "Photon stand-in client";
        thread.Start();
    }

    void Run()
    {
        try
        {
            tcp.NoDelay = true;
            tcp.Connect(host, port);
            lock (sendLock)
            {
                stream = tcp.GetStream();
            }
        }
        catch (System.Exception e)
        {
            if (!closed)
            {
                Inbox.Enqueue(new Message(ConnectFailed, new object[] { e.Message }));
            }
            return;
        }
        Send(Wire.Encode(Codes.Hello, gameVersion));
        try
        {
            Message m;
            while ((m = Wire.Read(stream)) != null)
            {
                if (m.Code == Codes.Pong)
                {
                    long sent = (long)m.Args[0];
                    Ping = (int)((System.Diagnostics.Stopwatch.GetTimestamp() - sent) * 1000 / System.Diagnostics.Stopwatch.Frequency);
                }
                else
                {
                    Inbox.Enqueue(m);
                }
            }
        }
        catch (System.Exception)
        {
            // Closed by Disconnect, by the server, or a broken frame: all end the connection.
        }
        if (!closed)
        {
            tcp.Close();
            Inbox.Enqueue(new Message(ConnectionLost, new object[0]));
        }
    }

    public void Send(byte[] frame)
    {
        lock (sendLock)
        {
            if (stream == null || closed)
            {
                return;
            }
            try
            {
                stream.Write(frame, 0, frame.Length);
            }
            catch (IOException)
            {
                // The reading thread reports the lost connection.
            }
            catch (System.ObjectDisposedException)
            {
            }
        }
    }

    public void Close()
    {
        closed = true;
        tcp.Close();
    }
}
