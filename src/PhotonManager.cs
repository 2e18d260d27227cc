/*
 * Handles matchmaking for a two-player Photon match: connects, joins a random room or creates one,
 * publishes the avatar and nickname, and lists both names. When a second player joins, the room is
 * hidden and two seconds later an RPC loads build index 3 on every client. MainMenuManager enables
 * this object to start and calls CancelConnection to stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;


/*
 * Photon Multiplayer Manager
 */
public class PhotonManager : Photon.MonoBehaviour {
    public GameObject ConnectingPanel;
    public GameObject SearchingGorPlayerPanel;

    public Text PlayersNamesText;

    /// <summary>
    /// Enabling this object from the menu starts a fresh connection. Any earlier session is dropped
    /// first, and the connection starts once the disconnect has finished.
    /// </summary>
    private void OnEnable()
    {
        PhotonNetwork.Disconnect();
        StartCoroutine(ConnectWhenDisconnected());
    }
    IEnumerator ConnectWhenDisconnected()
    {
        // yield return null resumes on the next frame, so this waits without blocking until Photon
        // reports Disconnected, which may be at once if there was no session.
        while (PhotonNetwork.connectionState != ConnectionState.Disconnected)
        {
            yield return null;
        }
        ConnectToServer();
    }
    public void ConnectToServer()
    {
        print("Connecting To Photon Server");
        if (PhotonNetwork.connectionState == ConnectionState.Connected)
        {
            PhotonNetwork.Disconnect();
        }
        
            // The string is the game version; Photon only matches players who connect with the
            // same version.
            PhotonNetwork.ConnectUsingSettings("BowlingGame_Debug_v1");
        ConnectingPanel.SetActive(true);
        SearchingGorPlayerPanel.SetActive(false);
    }

    void OnJoinedLobby()
    {
        Debug.Log("Connected to photon");
        // Photon calls OnPhotonRandomJoinFailed if no open room is available.
        PhotonNetwork.JoinRandomRoom();
    }

    void OnPhotonRandomJoinFailed()
    {
       
            print("Joining to random room has failed!");
            // A null name lets the server generate a unique room name, and MaxPlayers 2 limits the
            // room to two players.
            PhotonNetwork.CreateRoom(null, new RoomOptions() { MaxPlayers = 2 }, TypedLobby.Default);
        
    }

    void OnJoinedRoom()
    {
        print("Joined Room");
        // Publishes the saved one-based avatar number so GamePlayAvatar_MP on each client can read
        // it from the player list.
        Hashtable CustomProp = new Hashtable() { { "Avatar_ID", PlayerPrefs.GetInt("SelectedAvatar") } };
        PhotonNetwork.player.SetCustomProperties(CustomProp);
        PhotonNetwork.player.NickName = PlayerPrefs.GetString("PlayerNickName");
        ConnectingPanel.SetActive(false);
        SearchingGorPlayerPanel.SetActive(true);

        UpdatePlayerNames();
    }
    void OnConnectedToMaster()
    {
        UpdatePlayerNames();
        // Also asks for a random room here, as OnJoinedLobby does.
        PhotonNetwork.JoinRandomRoom();
    }

    /// <summary>
    /// Runs on clients already in the room when someone joins; hiding the room stops random
    /// matchmaking from sending anyone else there before the match scene loads.
    /// </summary>
    public void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        UpdatePlayerNames();
        PlayersNamesText.text += newPlayer.NickName;
        PhotonNetwork.room.IsVisible = false;
        StartCoroutine(StartMultiplayerGame());

    }
    /// <summary>
    /// The master writes its own name first and the opponent below it, while a non-master writes
    /// the opponent (the master) first, so both screens show the master on top; a non-master leaves
    /// the text unchanged until two players are listed.
    /// </summary>
    void UpdatePlayerNames()
    {
        if (PhotonNetwork.isMasterClient)
        {
            PlayersNamesText.text = PhotonNetwork.player.NickName + "\n VS \n";
            if (PhotonNetwork.playerList.Length > 1)
            {
                PlayersNamesText.text += PhotonNetwork.otherPlayers[0].NickName;
            }
        }
        else
        {
            if (PhotonNetwork.playerList.Length > 1)
            {
                PlayersNamesText.text = PhotonNetwork.otherPlayers[0].NickName + "\n VS \n" + PhotonNetwork.player.NickName;
            }
        }

    }

    public void CreateNewRoom(string roomName)
    {
        RoomOptions myRoomOptions = new RoomOptions();
        // Unlike rooms made by random matchmaking, this named room allows four players.
        myRoomOptions.MaxPlayers = 4;
        PhotonNetwork.CreateRoom(roomName, myRoomOptions, TypedLobby.Default);

    }
    public void OnCreatedRoom()
    {
        Debug.Log("room created");
    }

    IEnumerator StartMultiplayerGame()
    {
        yield return new WaitForSeconds(2);
        // PhotonTargets.All runs LoadScene on every client, including the sender.
        photonView.RPC("LoadScene", PhotonTargets.All);
    }
    [PunRPC]
    public void LoadScene()
    {
        // Build index 3 is the scene that LevelManager, PinsBox and MoveCameraTrigger treat as
        // multiplayer.
        PhotonNetwork.LoadLevel(3);
    }

    public void CancelConnection()
    {
        PhotonNetwork.Disconnect();
        ConnectingPanel.SetActive(false);
        SearchingGorPlayerPanel.SetActive(false);
        // Deactivating the object last means the next enable runs OnEnable again and reconnects
        // from scratch.
        this.gameObject.SetActive(false);
    }
}
