// Stand-in for Photon PUN classic's client types: PhotonPlayer, Room, RoomOptions, TypedLobby and the small enums and markers.
using System;
using ExitGames.Client.Photon;
using PhotonWire;

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
}

public enum PhotonTargets
{
    All,
    Others,
}

/// <summary>
/// Marks a method that PhotonView.RPC may call by name.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonStream
{
}

public struct PhotonMessageInfo
{
}

public class RoomOptions
{
    /// <summary>
    /// 0 means no limit.
    /// </summary>
    public byte MaxPlayers;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class Room
{
    bool isVisible;

    internal Room(string name, bool visible)
    {
        Name = name;
        isVisible = visible;
    }

    public string Name { get; private set; }

    /// <summary>
    /// A hidden room is not found by JoinRandomRoom. Setting it tells the server.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return isVisible;
        }
        set
        {
            isVisible = value;
            if (PhotonNetwork.room == this)
            {
                PhotonNetwork.Send(Codes.SetVisible, value);
            }
        }
    }
}

public class PhotonPlayer
{
    readonly bool isLocal;
    internal string nickName = "";
    internal readonly Hashtable properties = new Hashtable();

    internal PhotonPlayer(int actor, bool isLocal)
    {
        ID = actor;
        this.isLocal = isLocal;
    }

    /// <summary>
    /// The actor number in the room, -1 outside a room.
    /// </summary>
    public int ID { get; internal set; }

    /// <summary>
    /// Setting the local player's name tells the server, which tells the others.
    /// </summary>
    public string NickName
    {
        get
        {
            return nickName;
        }
        set
        {
            nickName = value;
            if (isLocal && PhotonNetwork.connectionState == ConnectionState.Connected)
            {
                PhotonNetwork.Send(Codes.SetNick, value);
            }
        }
    }

    public Hashtable CustomProperties
    {
        get
        {
            return properties;
        }
    }

    public bool IsMasterClient
    {
        get
        {
            return PhotonNetwork.room != null && ID == PhotonNetwork.MasterActor;
        }
    }

    /// <summary>
    /// Merges the given properties into the local player's (a null value removes the key) and
    /// sends the change to the others.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        Wire.Merge(properties, propertiesToSet);
        if (PhotonNetwork.connectionState == ConnectionState.Connected)
        {
            PhotonNetwork.Send(Codes.SetProps, propertiesToSet);
        }
    }

    public override string ToString()
    {
        return "#" + ID + " '" + nickName + "'";
    }
}
